/*
 * Holds runtime helpers and small sample components for sequences. OpenFactory picks an IOpen by
 * Application.platform, and each one quotes the path and launches the system file browser through
 * RuntimeProcessRunner. IOHelper wraps File.Exists, and UnityEditorHelper's listener methods do
 * nothing while IsPrefab returns false. The sample components drive a USSequencer or the scene:
 * slowing playback, playing after a delay, blocking WASD forces during a cutscene, and setting
 * ambient light.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using WellFired;

namespace WellFired.Shared
{
    public class IOHelper : IIOHelper
    {
        public bool FileExists( string file )
        {
            return File.Exists( file );
        }
    }
}

namespace WellFired.Shared
{
    using System;
    using System.Linq;
    using System.IO;
    
    public class LinuxOpen : IOpen
    {
        public void OpenFolderToDisplayFile( string filePath )
        {
            // Wraps the path in double quotes and escapes inner quotes so paths with spaces stay
            // one argument; a"b becomes "a\"b", and null becomes "".
            filePath = "\"" + ( filePath ?? string.Empty ).Replace( "\"", "\\\"" ) + "\"";
            RuntimeProcessRunner runner = new RuntimeProcessRunner( "nautilus", string.Format("{0}", filePath) );
            runner.Execute();
        }
    }
}

namespace WellFired.Shared
{
    using System;
    using System.Linq;
    using System.IO;
    
    public class OSXOpen : IOpen
    {
        public void OpenFolderToDisplayFile( string filePath )
        {
            filePath = "\"" + ( filePath ?? string.Empty ).Replace( "\"", "\\\"" ) + "\"";
            // -R reveals the file in Finder instead of opening it, and -n opens a new instance.
            RuntimeProcessRunner runner = new RuntimeProcessRunner( "open", string.Format( "-n -R {0}", filePath ) );
            runner.Execute();
        }
    }
}

namespace WellFired.Shared
{
    using System;
    using System.Linq;
    using System.IO;
    
    public static class OpenFactory
    {
        /// <summary>
        /// Returns true on every platform.
        /// </summary>
        public static bool PlatformCanOpen()
        {
            return true;
        }
        
        public static IOpen CreateOpen()
        {
            if( Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer )
                return new OSXOpen();
            if( Application.platform == RuntimePlatform.LinuxEditor || Application.platform == RuntimePlatform.LinuxPlayer )
                return new LinuxOpen();
            // Any platform other than macOS or Linux, mobile included, gets the Explorer version.
            return new WinOpen();
        }
    }
}

namespace WellFired.Shared
{
    using System;
    using System.Linq;
    using System.IO;
    
    public class WinOpen : IOpen
    {
        public void OpenFolderToDisplayFile( string filePath )
        {
            filePath = "\"" + ( filePath ?? string.Empty ).Replace( "\"", "\\\"" ) + "\"";
            // /select, opens Explorer with the file highlighted in its folder.
            RuntimeProcessRunner runner = new RuntimeProcessRunner( "explorer.exe", string.Format("/select,{0}", filePath) );
            runner.Execute();
        }
    }
}

namespace WellFired.Shared
{
    using System;
    
    public class UnityEditorHelper : IUnityEditorHelper
    {
        /// <summary>
        /// Starts as an empty action so it can be invoked without a null check; neither listener
        /// method changes it.
        /// </summary>
        private Action listeners = () => { };
        
        public void AddUpdateListener( Action listener )
        {
        }
        
        public void RemoveUpdateListener( Action listener )
        {
        }
        
        private void Update()
        {
            listeners();
        }
        
        public bool IsPrefab( GameObject testObject )
        {
            return false;
        }
    }
}
namespace WellFired {
  public class AlterPlaybackForASequence : MonoBehaviour {
    public USSequencer sequence;
    private float runningTime;
    
    void Update() {
      // Playback rate drops by about one per second, and only during the first five seconds of
      // running time.
      runningTime += Time.deltaTime;
      
      // The Unity object test also stops it when no sequence is assigned or it was destroyed.
      if( !sequence || runningTime > 5 )
        return;
      
      sequence.PlaybackRate -= Time.deltaTime * 1;
    }
  }
}
public class BasicCharacterControllerGUI : MonoBehaviour {
  private void OnGUI() {
    GUILayout.TextArea( "This is a small Sample Scene, showing how you might seamlessly transition from a Dynamic Gameplay camera into a cutscene." );
    GUILayout.Space(10);
    GUILayout.TextArea( "W, A, S and D : Move Character." );
    GUILayout.TextArea( "Move into the RED trigger volume to trigger the small sequence." );
  }
}
namespace WellFired {
  public class BasicCharacterControls : MonoBehaviour {
    public USSequencer cutscene;
    public float strength = 10;
    
    private void Update() {
      // Player forces are off while the cutscene plays; with no cutscene assigned they are always
      // on.
      if( cutscene && cutscene.IsPlaying )
        return;
      
      // Force is scaled by frame time; W and S push along local x, A and D along local z.
      var actualStrength = strength * Time.deltaTime;
      
      if( Input.GetKey( KeyCode.W ) )
        GetComponent<Rigidbody>().AddRelativeForce( -actualStrength, 0, 0 );
 
      if( Input.GetKey( KeyCode.S ) )
        GetComponent<Rigidbody>().AddRelativeForce( actualStrength, 0, 0 );
 
      if( Input.GetKey( KeyCode.A ) )
        GetComponent<Rigidbody>().AddRelativeForce( 0, 0, -actualStrength );
 
      if( Input.GetKey( KeyCode.D ) )
        GetComponent<Rigidbody>().AddRelativeForce( 0, 0, actualStrength );
    }
  }
}
namespace WellFired {
  /// <summary>
  /// Also runs in the editor, so ambient light is overwritten every frame even outside play mode.
  /// </summary>
  [ExecuteInEditMode]
  public class AmbientLightAdjuster : MonoBehaviour {
    public Color ambientLightColor = Color.red;
    
    void Update() {
      RenderSettings.ambientLight = ambientLightColor;
    }
  }
}
namespace WellFired {
  public class AutoPlaySequence : MonoBehaviour {
    
    public USSequencer sequence;
    public float delay = 1.0f;
    
    /// <summary>
    /// Counts up until delay is reached, then plays once; with no sequence it keeps counting and
    /// never plays.
    /// </summary>
    private float currentTime;
    private bool hasPlayed;
    
    private void Start() {
      if( !sequence ) {
        Debug.LogError( "You have added an AutoPlaySequence, however you haven't assigned it a sequence", gameObject );
        return;
      }
    }
    
    private void Update() {
      if( hasPlayed )
        return;
      
      currentTime += Time.deltaTime;
      
      if( currentTime >= delay && sequence ) {
        sequence.Play();
        hasPlayed = true;
      }
    }
  }
}
