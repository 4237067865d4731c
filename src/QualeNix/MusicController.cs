using UnityEngine;

namespace QualeNix
{
	/// <summary>
	/// Keeps one music object alive across scene loads. Every frame it starts or stops its
	/// AudioSource based on the current scene name and the saved music setting.
	/// </summary>
	public class MusicController : MonoBehaviour {
		
		public static MusicController instance;
		private int musicActive = 1;
		public string[] LevelSceneName;
		public bool canPlayInAnyScene;
		public bool stopPrefabFromOptions = false;
		
		void Awake(){
			// make sure there's only one instance of this MusicController
			if (null != instance) {
				// A later copy removes itself at once, so the first instance survives scene
				// reloads. The return keeps the copy from overwriting instance.
				DestroyImmediate (gameObject);
				return;
			}
			
			instance = this;
			
			// delete any double music channel
			GameObject[] musicObjects = GameObject.FindGameObjectsWithTag ("QualatraMusic");
			if (musicObjects.Length > 1) {
				Destroy (this.gameObject);
			}
			DontDestroyOnLoad (transform.gameObject);
			
			// look in the PlayerPrefs if there's an instruction to play the music or not
			musicActive = UnityEngine.PlayerPrefs.GetInt ("MusicActive", 1);
			
			if (musicActive == 1) {
				stopPrefabFromOptions = false;
			} else {
				stopPrefabFromOptions = true;
			}
		}	

		// whenever a new scene loads, check the array - if musicController can play in the scene and isn't playing already - play
		void Update(){
			bool isLevelScene = false;
			if (!stopPrefabFromOptions) {
				if(!canPlayInAnyScene){
					// If it's allowed to play only in specific Scenes
					foreach(string levelSceneName in LevelSceneName){
						if(Application.loadedLevelName == levelSceneName){
							if(!GetComponent<AudioSource>().isPlaying){
								GetComponent<AudioSource>().Play ();
							}
							isLevelScene = true;
						}
					}
					// The finish scene never starts the music, but it keeps playing whatever is
					// already playing.
					if(Application.loadedLevelName == "TapBox_InApp_Game_Finish_Scene"){
						isLevelScene = true;
					}
					if(!isLevelScene){
						if(GetComponent<AudioSource>().isPlaying){
							GetComponent<AudioSource>().Stop ();
						}
					}
				}else{
					// If it's allowed to play in any Scene
					if(!GetComponent<AudioSource>().isPlaying){
						GetComponent<AudioSource>().Play ();
					}
					isLevelScene = true;
				}
			}else{
				// If the user set the music from the prefab by him/herself isn't allowed to play -> stop the music
				if(GetComponent<AudioSource>().isPlaying){
					GetComponent<AudioSource>().Stop ();
				}
				
				isLevelScene = false;
			}
			// This runs after the play/stop checks, so in any scene whose name lacks "TapBox_" the
			// whole music object is removed.
			if(!Application.loadedLevelName.Contains("TapBox_")){
				// Destroy music immediately - no tapbox tools are used for this scene
				DestroyImmediate(this.gameObject);
			}
		}
	}
}
