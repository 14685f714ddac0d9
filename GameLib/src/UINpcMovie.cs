/*
 * Forwards the end of an NPC movie to the UIMovieShot component on the main camera.
 */
using UnityEngine;

public class UINpcMovie : MonoBehaviour
{
    public void NpcMovieCallback()
    {
        UIMovieShot tmpMovieShot = Camera.main.gameObject.GetComponent<UIMovieShot>();
        tmpMovieShot.NpcMovieOver();
    }
}
