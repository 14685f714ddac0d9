/*
 * Declares an empty class; it has no members, so it holds no state or logic.
 */
using UnityEngine;
using LitJson;

public class SDK
{
}
