/*
 * Plays a movie through one shared CriManaPlayer and converts its Y, U and V plane textures into
 * one shared RenderTexture. The player, the texture and the global playing flag are static, so a
 * second Play call while a movie is running ends at once and nothing is set up for it. Callers run
 * Play as a coroutine and then call Update every frame. Update blits while the movie plays; when
 * it ends or stops, Update clears both flags, destroys this instance's material and invokes the
 * end action. The other public members act only for the instance whose Play started playback.
 */
using System;
using System.Collections;
using UnityEngine;


public class MovieTextureWrapper
{
    private static CriWareInitializer _criwareInitializer;
    private static CriManaPlayer _movieObject;
    private static RenderTexture _texture = null;
    private Material _yuv2rgbMaterial = null;

    private Action _endMovieAction = null;

    public Action EndMovieAction { set { this._endMovieAction = value; } }
    private static bool _isPlaying = false;
    private bool _isPlayingThisInstance = false;
    /// <summary>
    /// Runs once before the class is first used, so the CriWare initializer is created and
    /// initialized a single time.
    /// </summary>
    static MovieTextureWrapper()
    {
        _movieObject = null;
        _criwareInitializer = UnityEngine.Object.Instantiate(Resources.Load<CriWareInitializer>("CriWareInitializer"));
        _criwareInitializer.Initialize();
    }
    public IEnumerator Play(string movieName, int movieWidth, int movieHeight, bool isLoop)
    {
        if (_isPlaying) yield break;

        // The texture takes the first caller's size and is kept; later calls with other sizes
        // reuse it.
        if (_texture == null)
        {
            _texture = new RenderTexture(movieWidth, movieHeight, 0, RenderTextureFormat.ARGB32);
        }
        // A new material is made on each successful Play and destroyed in Update when playback
        // ends.
        this._yuv2rgbMaterial = UnityEngine.Object.Instantiate(Resources.Load<Material>("Skybox/YUVtoRGBMaterial"));

        // The player and its material are created once and then reused by every instance.
        if (_movieObject == null)
        {
            _movieObject = UnityEngine.Object.Instantiate(Resources.Load<CriManaPlayer>("Skybox/MovieObject"));
            _movieObject.movieMaterial = UnityEngine.Object.Instantiate(Resources.Load<Material>("Skybox/MovieMaterial"));
        }
        _movieObject.moviePath = movieName + ".usm";
        // Looping follows isLoop.
        _movieObject.loop = isLoop;
		_movieObject.Play();
        this._isPlayingThisInstance = true;
        _isPlaying = true;
        yield return null;
    }

    public void Pause()
    {
        if (!this._isPlayingThisInstance) return;
        _movieObject.Pause(true);
    }

    public void Resume()
    {
        if (!this._isPlayingThisInstance) return;
        _movieObject.Pause(false);
    }

    public void Update()
    {
        // This call comes before the guard, so it runs for every instance, playing or not.
        RenderTextureReCreater.CheckAndReCreate(_texture);

        if (!this._isPlayingThisInstance) return;
        var status = _movieObject.status;
        switch (status)
        {
            	case CriManaPlayer.Status.PlayEnd:
            	case CriManaPlayer.Status.Stop:
                    this._isPlayingThisInstance = false;
                    _isPlaying = false;
            	    if (this._yuv2rgbMaterial != null)
                    {
            	    	UnityEngine.Object.Destroy(this._yuv2rgbMaterial);
                        this._yuv2rgbMaterial = null;
                    }
            	    if (this._endMovieAction != null) this._endMovieAction.Invoke();
			    	break;
            	case CriManaPlayer.Status.Playing:
	                var ty = _movieObject.movieMaterial.GetTexture("Texture_y");
	                var tu = _movieObject.movieMaterial.GetTexture("Texture_u");
	                var tv = _movieObject.movieMaterial.GetTexture("Texture_v");
	                // The plane textures can be missing on early Playing frames; the blit is
	                // skipped until all three exist.
	                if (ty == null || tu == null || tv == null) return;
	                this._yuv2rgbMaterial.SetTexture("_TexY", ty);
	                this._yuv2rgbMaterial.SetTexture("_TexU", tu);
	                this._yuv2rgbMaterial.SetTexture("_TexV", tv);
	                // With a null source, the material alone draws the converted frame into the
	                // texture.
	                Graphics.Blit(null, _texture, _yuv2rgbMaterial);
                    break;
        }
    }

    public void Dispose()
    {
        if (!this._isPlayingThisInstance) return;
        _movieObject.Stop();
    }

    public Texture GetTexture()
    {
        if (!this._isPlayingThisInstance) return null;
        return _texture;
    }

    public bool IsPlaying()
    {
        if (!this._isPlayingThisInstance) return false;
        return _movieObject.status == CriManaPlayer.Status.Playing;
    }

    public bool IsStop()
    {
        // An instance that never started playback reports itself as stopped.
        if (!this._isPlayingThisInstance) return true;

        var status = _movieObject.status;
        return status == CriManaPlayer.Status.PlayEnd || status == CriManaPlayer.Status.Stop;
    }
}
