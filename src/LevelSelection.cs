/*
 * Drives the level select screen. Start restores timeScale, which a finished level may have left
 * at 0, and hides the lock overlays up to the saved "UnlockLevel". Each level button stores its
 * zero-based index in "Level" and loads the shared scene "Level1", where GameManager reads it.
 */
using UnityEngine;

public class LevelSelection : MonoBehaviour
{

    public GameObject loading;
    public GameObject[] locks;
    // Use this for initialization
    void Start()
    {
        Time.timeScale = 1;
        loading.SetActive(false);
        UnlockLevels();
    }
  

    // Update is called once per frame
    void Update()
    {

    }
    void UnlockLevels()
    {
        int unlock = PlayerPrefs.GetInt("UnlockLevel",0);
        print(unlock);
       // Locks 0 through UnlockLevel are hidden, bounded by the array's length: the default of 0
       // opens only the first level, and 3 opens four.
       for(int i = 0; i <= unlock && i < locks.Length; i++)
       {
           
              locks[i].SetActive(false);
       }
    }
    public void ButtonListeners(string btnName)
    {

        switch (btnName)
        {
            // Button names count from one while "Level" counts from zero, so "Level4" stores 3;
            // every level uses the same scene.
            case "Level1":
                PlayerPrefs.SetInt("Level", 0);
                Application.LoadLevel("Level1");
                break;
            case "Level2":
                PlayerPrefs.SetInt("Level", 1);
                Application.LoadLevel("Level1");
                break;
            case "Level3":
                PlayerPrefs.SetInt("Level", 2);
                Application.LoadLevel("Level1");
                break;
            case "Level4":
                PlayerPrefs.SetInt("Level", 3);
                Application.LoadLevel("Level1");
                break;
            case "Level5":
                PlayerPrefs.SetInt("Level", 4);
                Application.LoadLevel("Level1");
                break;
            case "Level6":
                PlayerPrefs.SetInt("Level", 5);
                Application.LoadLevel("Level1");
                break;
            case "Level7":
                PlayerPrefs.SetInt("Level", 6);
                Application.LoadLevel("Level1");
                break;
            case "Level8":
                PlayerPrefs.SetInt("Level", 7);
                Application.LoadLevel("Level1");
                break;
            case "Level9":
                PlayerPrefs.SetInt("Level", 8);
                Application.LoadLevel("Level1");
                break;
            case "Level10":
                PlayerPrefs.SetInt("Level", 9);
                Application.LoadLevel("Level1");
                break;
            case "Back":
                Application.LoadLevel("MainMenu");
                break;
		
        }
        // Runs after every name, including Back and unmatched ones, so the loading overlay shows
        // even when no scene is loaded.
        loading.SetActive(true);
    }
}
