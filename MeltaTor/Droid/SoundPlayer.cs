/*
 * Loads a fixed set of WAV assets into a SoundPool once, in the constructor, and plays them on
 * request at a volume taken from the ring stream's current level. The Hashtable maps each game
 * sound enum value to the sample ID that SoundPool.Load returned, and PlayAsync looks that ID up.
 * Dispose releases the pool and empties the map.
 */
using MeltaTor.Controllers;
using Android.App;
using Android.Media;
using System.Collections;
using Android.Content;

namespace MeltaTor.Droid
{
    class SoundPlayer: System.IDisposable
    {
        SoundPool pool;
        Hashtable htMap;
        public SoundPlayer()
        {
            // Up to 10 samples can play at the same time, on the music stream.
            pool = new SoundPool (10, Stream.Music, 0);
            htMap = new Hashtable ();

            Android.Content.Res.AssetFileDescriptor afd;
            // Each asset is opened as a descriptor with an offset and a length into the packaged
            // file. The map keeps only the returned sample ID, so the descriptor is closed
            // straight after Load.
            afd = Application.Context.Assets.OpenFd ("Sound/BOING1.WAV");
            // Each enum value is added once here, because Hashtable.Add throws on a repeated key.
            htMap.Add (GameController.GameSoundEnum.Click, pool.Load (afd.FileDescriptor, afd.StartOffset, afd.Length, 1));
            afd.Close ();

            afd = Application.Context.Assets.OpenFd ("Sound/INCOR1.WAV");
            htMap.Add (GameController.GameSoundEnum.Incorrect, pool.Load (afd.FileDescriptor, afd.StartOffset, afd.Length, 1));
            afd.Close ();		

            afd = Application.Context.Assets.OpenFd ("Sound/APPEAR1.WAV");
            htMap.Add (GameController.GameSoundEnum.GlowAppear, pool.Load (afd.FileDescriptor, afd.StartOffset, afd.Length, 1));
            afd.Close ();		

            afd = Application.Context.Assets.OpenFd ("Sound/DISAP1.WAV");
            htMap.Add (GameController.GameSoundEnum.GlowDisappear, pool.Load (afd.FileDescriptor, afd.StartOffset, afd.Length, 1));
            afd.Close ();		

            afd = Application.Context.Assets.OpenFd ("Sound/TRACK1.WAV");
            htMap.Add (GameController.GameSoundEnum.GlowTrack, pool.Load (afd.FileDescriptor, afd.StartOffset, afd.Length, 1));
            afd.Close ();		

            afd = Application.Context.Assets.OpenFd ("Sound/BOMB1.WAV");
            htMap.Add (GameController.GameSoundEnum.BombExplosion, pool.Load (afd.FileDescriptor, afd.StartOffset, afd.Length, 1));
            afd.Close ();		

            afd = Application.Context.Assets.OpenFd ("Sound/PENCIL1.WAV");
            htMap.Add (GameController.GameSoundEnum.WipeRainbow, pool.Load (afd.FileDescriptor, afd.StartOffset, afd.Length, 1));
            afd.Close ();		

            afd = Application.Context.Assets.OpenFd ("Sound/WIN1.WAV");
            htMap.Add (GameController.GameSoundEnum.Victory, pool.Load (afd.FileDescriptor, afd.StartOffset, afd.Length, 1));
            afd.Close ();		
        }

        public void Dispose ()
        {
            if (pool != null)
			{
                pool.Release();
                pool= null;
            }
            htMap.Clear ();
        }

        public void PlayAsync (GameController.GameSoundEnum sound)
        {
            // Any exception from the lookup, the audio service or Play is swallowed, so a failed
            // sound is silent.
            try
            {
                // Sounds that have no loaded sample are ignored.
                if (htMap.ContainsKey (sound))
                {
                    AudioManager mgr = (AudioManager) Application.Context.GetSystemService(Context.AudioService);
                    // The value 0.5 stays in use when the audio service is missing or reading the
                    // ring volume fails.
                    float volume = 0.5f;
                    if (mgr!= null)
                    {
                        try{
                            int streamVolumeCur = mgr.GetStreamVolume(Stream.Ring);
                            int streamMaxVolume = mgr.GetStreamMaxVolume(Stream.Ring);
                            // 1.0f forces float division. For example, ring volume 3 of a maximum
                            // of 7 gives about 0.43 for both channels.
                            volume = (float)(1.0f * streamVolumeCur / streamMaxVolume);
                        } catch {
                            } 
                    }
		
                    int id = (int)htMap [sound];
                    // Both channels get the same volume, with priority 5, no loop (0) and normal
                    // rate 1.0. The stream ID that Play returns is discarded.
                    pool.Play (id, volume, volume, 5, 0, 1f);
                }
            }
            catch {}
        }		    
    }
}
