/*
 * Declares an empty class; it has no members, so it holds no state or logic.
 */
using System.Security.Cryptography;
using UnityEngine;


public class EfunENG_SDK
{
}
