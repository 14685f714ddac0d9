/*
 * Wraps one UIMoviePlayer that the constructor creates and later calls reuse. PlayMovie fetches
 * the movie row from MMovie, plays it and then records it as played.
 */
using SoulProtocol;
using System.Runtime.CompilerServices;

public class CMovie : LSingleton<CMovie>
{
    public CMovie()
    {
        Init();
    }

    /// <summary>
    /// Calling Init again reinitializes the same player instead of replacing it.
    /// </summary>
    public void Init()
    {
        if(moviePlayer == null) moviePlayer = new UIMoviePlayer();
        moviePlayer.Init();
    }

    public bool Playing()
    {
        return moviePlayer.Playing();
    }

    public UIMoviePlayer GetPlayer()
    {
        return moviePlayer;
    } 

    public void PlayMovie(int id, UIMoviePlayer.MovieCallback callback = null, object callbackArg = null)
    {
        ECsvMovie csvMovie = LSingleton<MMovie>.Instance.Get((uint)id);
        moviePlayer.PlayMovie(csvMovie, callback, callbackArg);
        LSingleton<MMovie>.Instance.SetPlay(id);
    }

    public void OnCreateMovieNpc(uint objId)
    {
        moviePlayer.movieShot.OnCreateMovieNpc(objId);
    }

    public void Clear()
    {
        moviePlayer.Clear();
    }

    private UIMoviePlayer moviePlayer;
}
