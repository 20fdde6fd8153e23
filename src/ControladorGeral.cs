/*
 * Runs one level of the game and keeps its saved settings: Start reads the level, graphics
 * quality, sensitivity, money and best score from PlayerPrefs, writing defaults first when a key
 * is missing. It then sizes the level from the level number and paints the background and fog with
 * a randomly picked style. Update moves the progress bar, saves any new best score and, after
 * death, drains a restart timer that reloads the scene at zero. The public methods for scoring,
 * winning and dying fill the end menus in the selected language, sometimes show an interstitial
 * ad, and save coins and the next level. Every stored value goes through SaveData followed by
 * LoadData, and LoadData is where fields and UI pick the value up.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControladorGeral : MonoBehaviour
{
    [HideInInspector]
    public AdsManager ADSM;
    public int Level;
    public int NumberOfLayers, PlayerCurrentLayer;
    public int Score;
    public int Money;
    [Header("#---Level Configuration---#")]
    public bool PlayerIsAlive;
    public int NumberOfStyle;
    public TypeOfStype[] Styles;
    public int DeathScreenMenu;
    [Header("#---HUD Configuration---#")]
    public Text ThisLevel;
    public Text NextLevel;
    public Slider ProgressBar;
    public Text PercentageTextDeathMenu;
    public Text ScoreInDeathMenu;
    public ReloadScene RealodS;
    public Image TimerImage;
    /// <summary>
    /// Starts full at 1 and also serves as TimerImage's fill; draining at 0.07 per second, it
    /// reaches zero after about 14.3 seconds of counting.
    /// </summary>
    float RestartTimer = 1f;
    public Text ScoreText;
    public GameObject BackGround;
    PauseMenuManager PauseM;
    public CanvasGroup BestScoreC;
    public GameObject RateMenu;
    public WinChangeScene WinChange;
    [Header("#---Save Data BestScore---#")]
    public string BestScorePref = "NewBestScore";
    [Header("#---Save Data Level---#")]
    public string LevelPrefName = "NewLevelSave";
    [Header("#---Save Data Money---#")]
    public string MoneyPrefName = "Money";
    [Header("#---Save Data Graphics Selection---#")]
    public string GraphicsPrefName = "Graphics";
    [Header("#---Save Data Sensivity---#")]
    public string SensivityPrefName = "Sensivity";
    public bool IsInRateMenu;
    /// <summary>
    /// Picks the text language: 0 gives Portuguese, 2 gives Turkish, and other values mostly give
    /// English; only UpdateBestScore sets it in this class.
    /// </summary>
    int LanguageSelected;
    bool PassedSpace;
    [Header("#---Win Menu Configuration---#")]
    public Text FinalScoreText;
    public int LevelPassedMenu;
    public Text ReceiveMoneyText;
    public int BestScore;
    bool NewBestScoreAchieved;
    public Text[] MoneyDisplay;
    public Dropdown GraphicsSelector;
    public int HasSeenNewUpdate;
    public Slider SensivitySlider;
    public Text SensivityTitle;
    public AudioClip Select,Purchased;
    AudioSource AudioS;
    [HideInInspector]
    public BuildingRotation BuildingR;
    [HideInInspector]
    public bool HasWon;
    void Awake()
    {
        // Each pass overwrites NumberOfStyle, so only the last of the ten draws counts; the int
        // overload excludes the upper bound, so the index lies in 0..Styles.Length-1 and Styles
        // must not be empty.
        int aux = 0; 
        while(aux<10)
        {
        NumberOfStyle = Random.Range(0,Styles.Length);
        aux++;
        }
        // Done in Awake so that BuildingR is set before Start's sensitivity load writes to its
        // _sensitivity.
        BuildingR = GameObject.FindGameObjectWithTag("BuildingRotation").GetComponent<BuildingRotation>();
        
        
    }
    void Start()
    {
        // This flag is also written as 0 by OnStartGame, OnApplicationQuit and OnApplicationPause,
        // so after any quit or pause Start reads back 0.
        if(!PlayerPrefs.HasKey("HasSeenNewUpdate"))
        {
            PlayerPrefs.SetInt("HasSeenNewUpdate", 0);
        }
        else
        {
            HasSeenNewUpdate = PlayerPrefs.GetInt("HasSeenNewUpdate");
        }
// #---Save Data Level---#
        if(!PlayerPrefs.HasKey(LevelPrefName))
        {
            // First run: the level is stored as 1 and then read back through LoadData, the same
            // path used when the key already exists.
            SaveData(LevelPrefName, 1);
            LoadData(LevelPrefName, PlayerPrefs.GetInt(LevelPrefName));
        }
        else 
        {
            LoadData(LevelPrefName, PlayerPrefs.GetInt(LevelPrefName));
        }
        // Three layers per level, kept within 6..61: level 1 gives 3, raised to 6; level 10 gives
        // 30; level 25 gives 75, capped at 61.
        int layers = Level*3;
        if(layers>=61)
        {
            layers = 61;
        }
           if(layers<=6)
        {
            layers = 6;
        }
        NumberOfLayers = layers;
        // Fetched here, before any sound is needed; PlayAudioClip skips playback while it is null.
        AudioS = GetComponent<AudioSource>();

// #---Save Data Graphics Selection---#
        if(!PlayerPrefs.HasKey(GraphicsPrefName))
        {
            SaveData(GraphicsPrefName, 0);
            LoadData(GraphicsPrefName, PlayerPrefs.GetInt(GraphicsPrefName));
        }
        else 
        {
            LoadData(GraphicsPrefName, PlayerPrefs.GetInt(GraphicsPrefName));
        }

// #---Save Data Sensivity---#
        if(!PlayerPrefs.HasKey(SensivityPrefName))
        {
            // Default sensitivity of 25 on first run; LoadData pushes it into the slider,
            // BuildingR and the title.
            SaveData(SensivityPrefName, 25);
            LoadData(SensivityPrefName, PlayerPrefs.GetInt(SensivityPrefName));
        }
        else 
        {
            LoadData(SensivityPrefName, PlayerPrefs.GetInt(SensivityPrefName));
        }

// #---Save Data Money---#
        if(!PlayerPrefs.HasKey(MoneyPrefName))
        {
            SaveData(MoneyPrefName, 0);
            LoadData(MoneyPrefName, PlayerPrefs.GetInt(MoneyPrefName));
        }
        else 
        {
            LoadData(MoneyPrefName, PlayerPrefs.GetInt(MoneyPrefName));
        }
        ADSM = AdsManager.Kept.GetComponent<AdsManager>();
        Application.targetFrameRate = 300;
        PauseM = GameObject.FindGameObjectWithTag("MenuManager").GetComponent<PauseMenuManager>();
        ThisLevel.text = Level.ToString();
        NextLevel.text = (Level+1).ToString();
        ProgressBar.minValue = 0f;
        // The maximum matches the 0..NumberOfLayers-1 range that Update clamps PlayerCurrentLayer
        // to, so the bar is full on the last layer.
        ProgressBar.maxValue = NumberOfLayers-1;
        // BackGroundColor2 goes to _Color0 and to the fog, while BackGroundColor goes to _Color1.
        BackGround.GetComponent<Renderer>().material.SetColor("_Color0",Styles[NumberOfStyle].BackGroundColor2);
        BackGround.GetComponent<Renderer>().material.SetColor("_Color1",Styles[NumberOfStyle].BackGroundColor);
        RenderSettings.fogColor = Styles[NumberOfStyle].BackGroundColor2;
        // Applies the current IsInRateMenu to the rate menu's CanvasGroup, so it starts hidden
        // unless the flag is already true.
        UpdateRateMenu();
        if(!PlayerPrefs.HasKey("DeathCounter"))
        {
            PlayerPrefs.SetInt("DeathCounter", 0);
        }
// #---Save Data BestScore---#
        if(!PlayerPrefs.HasKey(BestScorePref))
        {
            // On first run the current BestScore field value is stored; for this key LoadData
            // ignores its second argument and reads the pref, using BestScore as the fallback.
            SaveData(BestScorePref, BestScore);
            LoadData(BestScorePref, BestScore);
        }
        else 
        {
            LoadData(BestScorePref, BestScore);
        }
    }
    [RuntimeInitializeOnLoadMethod]
    void OnStartGame()
    {
        HasSeenNewUpdate = 0;
        PlayerPrefs.SetInt("HasSeenNewUpdate", HasSeenNewUpdate);
    }
    /// <summary>
    /// Quitting and pausing write the same 0 as OnStartGame.
    /// </summary>
    void OnApplicationQuit()
    {
        HasSeenNewUpdate = 0;
        PlayerPrefs.SetInt("HasSeenNewUpdate", HasSeenNewUpdate);
    }
    void OnApplicationPause(bool pause)
    {
        HasSeenNewUpdate = 0;
        PlayerPrefs.SetInt("HasSeenNewUpdate", HasSeenNewUpdate);
    }
    
    /// <summary>
    /// Saves to disk at once, so a value survives even if the app is killed before quitting.
    /// </summary>
    public void SaveData(string PrefName, int PrefValue)
    {
        PlayerPrefs.SetInt(PrefName, PrefValue);
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Compares the name with each configured pref name; a name that matches none does nothing. The
    /// best-score branch reads PlayerPrefs directly, and the others trust PrefValue.
    /// </summary>
    public void LoadData(string PrefName, int PrefValue)
    {
        if(PrefName == BestScorePref)
        {
            BestScore = PlayerPrefs.GetInt(BestScorePref, BestScore);
        }
        if(PrefName == LevelPrefName)
        {
            Level = PrefValue;
        }
        if(PrefName == MoneyPrefName)
        {
            Money = PrefValue;
            UpdateMoneyDisplayes();
        }
        if(PrefName == GraphicsPrefName)
        {
            QualitySettings.SetQualityLevel(PrefValue);
            GraphicsSelector.value = PrefValue;
        }
        if(PrefName == SensivityPrefName)
        {
            SensivitySlider.value = PrefValue;
            BuildingR._sensitivity = PrefValue;
            UpdateSensivityTitle();
        }
    }
    public void UpdateSensivityTitle()
    {
        string Value = BuildingR._sensitivity.ToString();
        // Only 0, 1 and 2 are handled; any other language leaves the title as it was.
        if(LanguageSelected == 0)
        {
            SensivityTitle.text = "Sensibilidade: "+Value;
        }
        else if(LanguageSelected == 1) 
        {
            SensivityTitle.text = "Sensivity: "+Value;
        }
        else if(LanguageSelected == 2)
        {
            SensivityTitle.text = "Duyarlılık: "+Value;
        }
    }
    public void RateUs()
    {
        Application.OpenURL("market://details?id=br.com.rennevan.helix.hoop.ball");
        IsInRateMenu = false;
        UpdateRateMenu();
    }
    public void ChangedSensivity()
    {
        // The cast drops the fraction, so a slider value of 25.9 is stored as 25.
        int Sensivity = (int)SensivitySlider.value;
        SaveData(SensivityPrefName, Sensivity);   
        LoadData(SensivityPrefName,Sensivity);
    }
    public void ChangeGraphics()
    {
        // The dropdown index is used directly as the quality level, so the option order must match
        // QualitySettings' levels.
        int Value = GraphicsSelector.value;
        SaveData(GraphicsPrefName, Value);
        LoadData(GraphicsPrefName, Value);
    }
    public void CancelRate()
    {
        IsInRateMenu = false;
        UpdateRateMenu();
    }
    void UpdateRateMenu()
    {
        if(IsInRateMenu)
        {
            RateMenu.GetComponent<CanvasGroup>().alpha = 1f;
            RateMenu.GetComponent<CanvasGroup>().interactable = true;
            RateMenu.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        else
        {    
            RateMenu.GetComponent<CanvasGroup>().alpha = 0f;
            RateMenu.GetComponent<CanvasGroup>().interactable = false;
            RateMenu.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }
    public void PlayAudioClip(AudioClip Audioclipp)
    {
        if(AudioS!=null)
        {
        AudioS.PlayOneShot(Audioclipp);
        }
    }
    /// <summary>
    /// Stores the language after writing the text; the death, win and sensitivity texts read it
    /// later.
    /// </summary>
    public void UpdateBestScore(int Language)
    {
        if(Language == 0)
        {
            BestScoreC.GetComponent<Text>().text = "<b><size=30>SEU MELHOR:</size></b>\n"+BestScore;
        }
        else if(Language == 2) 
        {
            BestScoreC.GetComponent<Text>().text = "<b><size=30>SİZİN EN İYİ:</size></b>\n"+BestScore;
        }
        else
        {
            BestScoreC.GetComponent<Text>().text = "<b><size=30>YOUR BEST:</size></b>\n"+BestScore;
        }
        LanguageSelected = Language;
    }
    void Update()
    {
        
        if(!PlayerIsAlive)
        {
            // While the rate menu is open the countdown stops, so the scene never reloads under
            // the prompt.
            if(IsInRateMenu == false)
            {
            RestartTimer-= Time.deltaTime*0.07f;
            TimerImage.fillAmount = RestartTimer;
            }
        }
        // Click is called on every frame where the timer is at or below zero.
        if(RestartTimer<=0f)
        {
            RealodS.Click();
        }
        ProgressBar.value = PlayerCurrentLayer;
        // Keeps the layer in 0..NumberOfLayers-1, the range the slider and the percentage in
        // PlayerDies rely on.
        PlayerCurrentLayer = Mathf.Clamp(PlayerCurrentLayer, 0, NumberOfLayers-1);
        if(PlayerCurrentLayer!=0)
        {
            // Once the player leaves layer 0 the best-score panel is hidden, and nothing here
            // shows it again.
            BestScoreC.alpha = 0f;
        }
        if(Score>BestScore)
        {
            // Saving Score and reading it back raises BestScore to Score, so this branch stops
            // firing until Score grows again; the flag then picks "new record" texts on both end
            // menus.
            SaveData(BestScorePref, Score);
            LoadData(BestScorePref, BestScore);
            NewBestScoreAchieved = true;
        }
    }

    public void CallWinScreen()
    {
        // HasWon makes the win screen run only once per level, even if it is called again.
        if(HasWon == false)
        {
        // Chance is 1..5, and 1 or 2 shows an ad, so there is a 2 in 5 (40%) chance.
        int Chance = Random.Range(1,6);
        if(Chance>=1 && Chance <3)
        {
         ADSM.ShowInsterstitial();
        }   
        PauseM.ChangeMenu(LevelPassedMenu);
        if(NewBestScoreAchieved == true)
        {
            if(LanguageSelected == 0)
            {
            FinalScoreText.text = "NOVO RECORDE:<color=White> "+Score.ToString()+"</color>";
            }
            else if(LanguageSelected == 2)
            {
            FinalScoreText.text = "YENİ KAYIT:<color=White> "+Score.ToString()+"</color>";
            }
            else 
            {
            FinalScoreText.text = "NEW RECORD:<color=White> "+Score.ToString()+"</color>";
            }
        }
        else
        {
                if(LanguageSelected == 0)
            {
            FinalScoreText.text = "SEU SCORE:<color=White> "+Score.ToString()+"</color>";
            }
            else if(LanguageSelected == 2)
            {
            FinalScoreText.text = "SİZİN PUAN:<color=White> "+Score.ToString()+"</color>";
            }
            else 
            {
            FinalScoreText.text = "YOUR SCORE:<color=White> "+Score.ToString()+"</color>";
            }
        }
        // Coins earned are Score × 1.3 rounded: 10 gives 13 and 7 gives 9.1, so 9; a half such as
        // 6.5 from Score 5 rounds to the even 6.
        int MoneyEarns = Mathf.RoundToInt(Score*1.3f);
        SaveCoins(MoneyEarns+Money);
        // Only the stored level moves on; the Level field stays the same until the next Start
        // loads it.
        SaveData(LevelPrefName, Level+1);
        if(LanguageSelected == 0)
        {
        ReceiveMoneyText.text = "Ganhou <color=white>H$ "+MoneyEarns.ToString()+" </color>";
        }
        else if(LanguageSelected == 2)
        {
        ReceiveMoneyText.text = "Won <color=white>H$ "+MoneyEarns.ToString()+" </color>";
        }
        else 
        {
        ReceiveMoneyText.text = "Earned <color=white>H$ "+MoneyEarns.ToString()+" </color>";
        }
        HasWon = true;
        WinChange.StartTimer();
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>().Invu = true;
        }
    }
    /// <summary>
    /// Takes the new total, not the amount to add, so callers pass Money plus the earnings.
    /// </summary>
    public void SaveCoins(int Amount)
    {
        Money = Amount;
        UpdateMoneyDisplayes();
        SaveData(MoneyPrefName, Amount);
    }
    void UpdateMoneyDisplayes()
    {
        string MoneyA = Money.ToString();
        for(int I=0; I<MoneyDisplay.Length; I++)
        {
            MoneyDisplay[I].text = MoneyA;
        } 
    }
    /// <summary>
    /// Only the score label changes here; saving a best score is left to Update.
    /// </summary>
    public void AddScorePoints(int AddScoreValue)
    {
        Score = Score+AddScoreValue;
        ScoreText.text = Score.ToString();
    }
    public void PlayerDies()
    {
        // The ad chance matches the win screen: 2 in 5.
        int Chance = Random.Range(1,6);
        if(Chance>=1 && Chance <3)
        {
         ADSM.ShowInsterstitial();
        } 
        // The 1f makes this a float division: layer 15 of 31 layers gives 15/30 = 0.5, so 50%;
        // NumberOfLayers is at least 6, so the divisor is never zero.
        float Percentage = Mathf.RoundToInt((PlayerCurrentLayer/(NumberOfLayers-1f))*100);
        if(NewBestScoreAchieved == true)
        {
            if(LanguageSelected == 0)
            {
            ScoreInDeathMenu.text = "NOVO RECORDE!<color=White>\n"+Score.ToString()+"</color>";
            }
            else if(LanguageSelected == 2)
            {
            ScoreInDeathMenu.text = "YENİ KAYIT!<color=White>\n"+Score.ToString()+"</color>";
            }
            else 
            {
            ScoreInDeathMenu.text = "NEW RECORD!<color=White>\n"+Score.ToString()+"</color>";
            }
        }
        else
        {
            if(LanguageSelected == 0)
            {
            ScoreInDeathMenu.text = "SEU SCORE:<color=white>\n"+Score.ToString()+"</color>";
            }
            else if(LanguageSelected == 2)
            {
            ScoreInDeathMenu.text = "SİZİN PUAN:<color=white>\n"+Score.ToString()+"</color>";
            }
            else 
            {
            ScoreInDeathMenu.text = "YOUR SCORE:<color=white>\n"+Score.ToString()+"</color>";
            }
        }
        if(LanguageSelected == 0) 
        {
        PercentageTextDeathMenu.text = Percentage.ToString()+"% Completo!";
        }
        else if(LanguageSelected == 2) 
        {
        PercentageTextDeathMenu.text = Percentage.ToString()+"% Tam!";
        }
        else 
        {
        PercentageTextDeathMenu.text = Percentage.ToString()+"% Completed!";
        }
        
        // #Rate Menu!
        int Counter = PlayerPrefs.GetInt("DeathCounter")+1; 
        PlayerPrefs.SetInt("DeathCounter", Counter);
        // DeathCounter counts deaths across sessions, so the rate prompt opens only on the second
        // death ever and never after.
        if(Counter == 2)
        {
            IsInRateMenu = true;
            UpdateRateMenu();
        }

        // Once the player is dead, Update starts draining the restart timer.
        PlayerIsAlive = false;
        PauseM.ChangeMenu(DeathScreenMenu);
    }
}
