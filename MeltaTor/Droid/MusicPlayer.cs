/*
 * Plays one audio file at a time through a single Android MediaPlayer, and reports the end of
 * playback through the FinishedPlaying delegate, which OnCompletion invokes when the player calls
 * this object back. Dispose stops and releases the player.
 */
using MeltaTor.Controllers;
using Android.App;
using Android.Media;
using System.Collections;
using Android.Content;
using Java.Lang;

namespace MeltaTor.Droid
{
    class MusicPlayer: Java.Lang.Object, MediaPlayer.IOnCompletionListener
    {
        MediaPlayer player;

        public delegate void FinishedPlayingDelegate();
        public FinishedPlayingDelegate FinishedPlaying;

        Hashtable htMap;

        public MusicPlayer ()
        {
            player = new MediaPlayer ();
        }
	
        public void Dispose ()
        {
            if (player != null) {
                player.Stop ();
                player.Release ();
                player = null;
            }
        }

        public void PlayAsync (string file)
        {
            // Reset puts the player back into its idle state, so SetDataSource is accepted whether
            // or not an earlier file was loaded.
            player.Reset ();
            player.SetDataSource (file);
            player.Prepare ();						
            player.Start ();		
            player.SetOnCompletionListener (this);		
        }

        public void OnCompletion (MediaPlayer mp)
        {
            if (FinishedPlaying != null)
                FinishedPlaying ();
        }

        public void Stop ()
        {
            player.Stop ();		
        }
    }
}
