// The client's SMsgDefine files, linked here for the message ids, say `using UnityEngine;` but use
// nothing from it; this empty namespace lets them compile without the engine's stand-in.
namespace UnityEngine
{
}
