/*
 * Runs one level of a survival game. Start reads the saved "Level" to activate a level object and
 * set totalTime. Each frame then counts up a survival timer and a hunger timer shown on
 * healthSlider. Reaching totalTime completes the level and a full healthSlider ends the game, each
 * only while no result or pause panel is open. Those outcomes and pause all freeze play through
 * Wait, which sets timeScale to 0 after a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GoogleMobileAds.Api; 
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Guards so that unlocking and advancing "Level" happen at most once per scene load.
    /// </summary>
    private int unlockCount, nextCount;
    public GameObject camPlaner, gameUI,diverShooting;
    public GoogleMobileAdsDemoScript ads;
    public Slider slider,healthSlider;
    private float sliderCurValue;
    public GameObject Shark,bullet,loading,pausePanel,gameOverPanel,RateUsDialog,levelComplete,player,blood,bloodSpawn;
    /// <summary>
    /// timeLeft counts up from zero; healthTime also counts up and ends the game once it fills
    /// healthSlider.
    /// </summary>
    public float timeLeft,healthTime,totalTime;
    public Text timeText,warningText,startText,reasonText;
    public GameObject[] levels;
    public AudioClip snd_shark_eating, snd_firing, snd_man_scream,snd_lvlComplete,snd_gameOver;
    public AudioSource audiosource;
    public bool isAnimTrigger;
    public bool isDiverShoot,isWhaleAttack;
    /// <summary>
    /// These limit the result sounds, the ads and the "Hunger" reason to the first time per scene
    /// load.
    /// </summary>
    int completeCount = 0;
    int gameOverCount = 0;
		int hungerReasonCount = 0;
    public GameObject m_playerRendererRef;
    /// <summary>
    /// Kept so Resume can cancel the pending freeze.
    /// </summary>
    private IEnumerator pauseWait;
  
    void Start()
    {
		    Advertisement.Initialize("UNITY_ADS_GAME_ID", false);
	 	    healthTime = 0;
        Time.timeScale = 1;
        loading.SetActive(false);
        unlockCount = 0;
        nextCount = 0;
        player = GameObject.FindGameObjectWithTag("Player");
        slider.value = 0;
        // This overrides the line before, leaving the slider mid-range, e.g. 5 on a 0 to 10 range.
        slider.normalizedValue = 0.5f;
        timeLeft = 0;
        SetLevelValues();
        gameUI.SetActive(true);
        ads = GameObject.Find("Ads").GetComponent<GoogleMobileAdsDemoScript>();
        // MainMenu raises "ratevalue" each time it starts, so the dialog shows at counts 5, 10, 15
        // and so on until Yes stores 2 in "israte".
        if (PlayerPrefs.GetInt("ratevalue",1) % 5 == 0 && PlayerPrefs.GetInt("israte",1) != 2) {
            RateUsDialog.SetActive(true);
        }
    }
  
    void Update()
    {
        // Rescheduled every frame, so the start text hides about eight seconds into the level.
        Invoke("StartTextDisActive", 8);
        // Scaled deltaTime is zero once Wait freezes play, so both timers stop.
        healthTime += Time.deltaTime;
				healthSlider.value = healthTime;
        timeLeft += Time.deltaTime;
        UpdateTimeValues();

        if (timeLeft >= totalTime)
        {
            timeLeft = totalTime;
            if (!levelComplete.activeSelf && !gameOverPanel.activeSelf && !pausePanel.activeSelf)
            {
                LevelComplete();
            }
        }
        // The slider clamps at maxValue while healthTime keeps growing, so this stays true once
        // hunger is full.
        if (healthSlider.value >= healthSlider.maxValue)
        {
             if (!levelComplete.activeSelf && !gameOverPanel.activeSelf && !pausePanel.activeSelf)
            {
                StartCoroutine(GameOver());
            }
        }
				else if (healthSlider.value >= healthSlider.maxValue - 8) 
				{
          if(!diverShooting.gameObject.activeSelf) {
					warningText.gameObject.SetActive (true);
          }
				}
        if (slider.value >= slider.maxValue)
        {
            camPlaner.GetComponent<MeshRenderer>().enabled = false;
        }
        else
        {
            camPlaner.GetComponent<MeshRenderer>().enabled =true;
        }
    }
    void UpdateTimeValues()
    {
        int minutes = int.Parse(Mathf.Floor(timeLeft / 60).ToString());
        int seconds = int.Parse(Mathf.Floor(timeLeft % 60).ToString());
        // The third field is tenths of a second: 75.37 seconds shows as 01:15:03.
        int milliseconds = int.Parse(Mathf.Floor((timeLeft * 10) % 10).ToString());
        timeText.text = string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, milliseconds);
    }
    public void GameEnd()
    {
        StartCoroutine(GameOver());
    }
    public IEnumerator GameOver()
    {
        // Adding a Rigidbody hands the player over to physics on game over.
        if (!player.GetComponent<Rigidbody>())
        {
             Rigidbody playerRigidBody = player.AddComponent<Rigidbody>();
             playerRigidBody.mass = 5;
        }
        yield return new WaitForSeconds(0.0f);
        warningText.gameObject.SetActive(false);
        gameOverPanel.SetActive(true);
        gameUI.SetActive(false);
        if (gameOverCount == 0)
        {
						if (isDiverShoot == false && isWhaleAttack == false && hungerReasonCount == 0)
						{
							reasonText.text = reasonText.text + " Hunger";
						    hungerReasonCount = hungerReasonCount + 1;
						}
            audiosource.PlayOneShot(snd_gameOver);
            // On the first pass, play freezes about 4.1 scaled seconds in: this 3 plus Wait's 1.1.
            yield return new WaitForSeconds(3.0f);
            ads.ShowInterstitial();
            gameOverCount = gameOverCount + 1;
        }
        StartCoroutine(Wait(1.1f));
    }
    public void LevelComplete()
    {
        if (completeCount == 0)
        {
            audiosource.PlayOneShot(snd_lvlComplete);
            // The ad coroutine waits in real time, so the freeze that Wait applies 1.5 seconds
            // later does not stall it.
            StartCoroutine(ShowAdWhenReady());
            completeCount = completeCount + 1;
        }
        gameUI.SetActive(false);
        warningText.gameObject.SetActive(false);
        levelComplete.SetActive(true);
        StartCoroutine(Wait(1.5f));
        // Finishing the highest unlocked level unlocks the next one: Level 2 with UnlockLevel 2
        // raises UnlockLevel to 3, while replaying Level 1 changes nothing. Finishing index 9, the
        // last level, resets Level to 0.
        if (PlayerPrefs.GetInt("Level", 0) < 9)
        {
            if (unlockCount == 0 && PlayerPrefs.GetInt("Level") == PlayerPrefs.GetInt("UnlockLevel"))
            {
                PlayerPrefs.SetInt("UnlockLevel", PlayerPrefs.GetInt("UnlockLevel") + 1);
                unlockCount = unlockCount + 1;
            }
        }
		    else
        {
            PlayerPrefs.SetInt("Level",0);
        }
    }
    public void ButtonClickEvents(string btnName)
    {
        switch (btnName)
        {
            case "Pause":
                if (!levelComplete.activeSelf && !gameOverPanel.activeSelf && !pausePanel.activeSelf)
                {
                    ads.ShowInterstitial();
                    pausePanel.SetActive(true);
                    gameUI.SetActive(false);
                    StartCoroutine(pauseWait = Wait(1.5f));
                }
                break;
            case "Home":
                Application.LoadLevel("MainMenu");
                StartCoroutine(ShowAdWhenReady());
                break;
            case "Restart":
                loading.SetActive(true);
                Application.LoadLevel(Application.loadedLevel);
                break;
            case "Resume":
                pausePanel.SetActive(false);
                gameUI.SetActive(true);
                // Stopping the pending freeze and restoring timeScale covers resuming both before
                // and after the freeze has taken effect.
                StopCoroutine(pauseWait);
                Time.timeScale = 1;
                break;
            case "Next":
                // Advances Level once, or wraps 9 to 0, then reloads the scene so SetLevelValues
                // reads it; e.g. 3 becomes 4 with a 270-second goal.
                if (PlayerPrefs.GetInt("Level", 0) < 9)
                {

                    if (nextCount == 0)
                    {
                        PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
                        nextCount = nextCount + 1;
                    }
                }
				else
                {
                    PlayerPrefs.SetInt("Level",0);
                }
                loading.SetActive(true);
                Application.LoadLevel(Application.loadedLevel);
                break;
			      case "RateUs":
					    Application.OpenURL(PlayerPrefs.GetString("RateURL"));
					    break;
			      case "Yes":
						    RateUsDialog.SetActive(false);
						    Application.OpenURL(PlayerPrefs.GetString("RateURL"));
						    // Storing 2 stops the rate dialog from appearing in later levels.
						    PlayerPrefs.SetInt("israte",2);
						    break;
			      case "No":
						    RateUsDialog.SetActive(false);
						    break;
        }
    }
    private IEnumerator ShowAdWhenReady () {
        // Polls each frame until an ad is ready, then waits three real-time seconds before showing
        // it.
        while (!Advertisement.isReady ()) {
            yield return null;
        }
        yield return new WaitForSecondsRealtime (3);
            Advertisement.Show ();
    }
    IEnumerator Wait(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Time.timeScale = 0;
        yield return null;
    }
  
  public void JumpPointerDown() {
   
  }
   public void JumpPointerUp() {
     // WaitForAnimation returns to the "Main" clip after 1.5 scaled seconds.
     player.GetComponent<Animation>().Play("sharkJump");
     StartCoroutine(WaitForAnimation());
   }
    private IEnumerator WaitForAnimation() {
        yield return new WaitForSeconds(1.5f);
        player.GetComponent<Animation>().Play("Main");
    }

    void SetLevelValues()
    {
        // "Level" must index into levels; a value with no case keeps the serialized totalTime, and
        // 45 replaces a value of zero or less.
        levels[PlayerPrefs.GetInt("Level")].SetActive(true);
        switch (PlayerPrefs.GetInt("Level")) {
            case 0:
                totalTime = 60; 
                break;
            case 1:
                totalTime = 120; 
                break;
            case 2:
                totalTime = 180; 
                break;
            case 3:
                totalTime = 240; 
                break;
            case 4:
                totalTime = 270; 
                break;
            case 5:
                totalTime = 300; 
                break;
            case 6:
                totalTime = 330; 
                break;
            case 7:
                totalTime = 360; 
                break;
            case 8:
                totalTime = 400;
                break;
            case 9:
                totalTime = 450;
                break;
        }
        if (totalTime <= 0)
            totalTime = 45;
        startText.text = "Survive Your Shark Till " + totalTime + " seconds.";
    }
    private void StartTextDisActive()
    {
        startText.gameObject.SetActive(false);
    }
    //Slider
    public void SliderValueChange()
    {

    }
    /// <summary>
    /// Shows the object for one second, hides it for two, shows it for one more, then hides it with
    /// a final 1.5-second wait.
    /// </summary>
    private IEnumerator BlinkGameObject(GameObject go)
    {
        go.SetActive(true);
        yield return new WaitForSeconds(1);
        go.SetActive(false);
        yield return new WaitForSeconds(2);
        go.SetActive(true);
        yield return new WaitForSeconds(1);
        go.SetActive(false);
        yield return new WaitForSeconds(1.5f);
   
    }

}
