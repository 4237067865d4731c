/*
 * Keeps one persistent object whose first two children show only in landscape on scene build
 * indices listed in ActivatesOnLevel. Awake removes newer duplicates, Start runs the level check
 * for the opening scene, OnLevelWasLoaded recomputes the flag on each load, and Update applies it
 * every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SidePlanesUI: MonoBehaviour
{	
	[SerializeField]
	public int [] ActivatesOnLevel;
	
	private bool ActivatePlanes;
	public bool DoNotDestroy = true;

    public bool OnDebug;
	
	void Awake() 
	{
		Object[] objs = FindObjectsOfType (GetType ());
		// The count includes this instance, so two or more means a copy already exists.
		if (objs.Length >= 2)
			Destroy (gameObject);
	}
	
	
	void Start()
	{		
		 DontDestroyOnLoad(gameObject);
		
		OnLevelWasLoaded(SceneManager.GetActiveScene().buildIndex);

    }
	
    void Update()
    {		
      if(ActivatePlanes){
			
			// A square screen counts as landscape and shows the planes.
			if(Screen.height>Screen.width){
				transform.GetChild(0).gameObject.SetActive(false);
				transform.GetChild(1).gameObject.SetActive(false);
			}
			else{
				transform.GetChild(0).gameObject.SetActive(true);
				transform.GetChild(1).gameObject.SetActive(true);
			}
			
		}
		else{
			transform.GetChild(0).gameObject.SetActive(false);
			transform.GetChild(1).gameObject.SetActive(false);
		}
    }
	
	void OnLevelWasLoaded(int level){
		// Reset first so an unlisted level or an empty array leaves the planes hidden.
		ActivatePlanes = false;

      if(OnDebug)
        Debug.Log("Actual Level: " + level);
			
			foreach(int i in ActivatesOnLevel){	
				if(level == i){				
					ActivatePlanes = true;			
			
			}
				
			}		
	}
}
