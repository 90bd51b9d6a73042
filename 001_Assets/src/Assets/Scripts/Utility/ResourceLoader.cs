/*
 * Drives app startup. On the first frame it picks a quality level and screen resolution, either
 * from stored general settings or from the graphics memory size, and loads the language-specific
 * marketing slides. Update then advances a step counter once per frame, pausing while a level is
 * loading. Only certain counter values do work: additively loading the main scene, asking the
 * control center to load each sub-scene in a fixed order, initializing it, hiding the loading
 * screen, and finally applying the sound setting and starting music. Between these steps the
 * loading screen texture is swapped to show progress.
 */
using UnityEngine;
using System;
using System.Linq;

public class ResourceLoader : MonoBehaviour
{
  public Texture[] m_LoadingTex = new Texture[5];
  public Texture[] m_MarketingSlides = new Texture[2];
  public Transform m_LoadingScreen;
  /// <summary>
  /// Counts processed frames. Only the values listed in Update's switch do work, so steps run on
  /// every second count from 10 to 26, then at 30, 35 and 40.
  /// </summary>
  int m_iLoadStep = 0;
  /// <summary>
  /// Set at step 40. Once it is true, Update returns at once, so the sequence runs only a single
  /// time.
  /// </summary>
  bool m_bGameLoaded = false;
  float m_fLoadTime = 0;
  public Camera m_LoadCam;
  /// <summary>
  /// Found at step 12 and reused by every later step.
  /// </summary>
  WS_ControlCenter m_ControlCenter;
  // Use this for initialization
  void Start()
  {
    // Sets quality and resolution first thing on startup, before any scene is loaded.
    AdjustQualitySettings();

    // Slide paths are prefixed with the language tag, so each language has its own folder under
    // Resources.
    m_MarketingSlides[0] = (Texture)Resources.Load(HelperFunctions.GetLanguageTag() + "/demo_marketing_slide_01", typeof(Texture));
    m_MarketingSlides[1] = (Texture)Resources.Load(HelperFunctions.GetLanguageTag() + "/demo_marketing_slide_02", typeof(Texture));
    
    if (Application.platform == RuntimePlatform.OSXPlayer)
      m_MarketingSlides[2] = (Texture)Resources.Load(HelperFunctions.GetLanguageTag() + "/demo_marketing_slide_03_mac", typeof(Texture));
    else
      m_MarketingSlides[2] = (Texture)Resources.Load(HelperFunctions.GetLanguageTag() + "/demo_marketing_slide_03_pc", typeof(Texture));
  }
  
  // Update is called once per frame
  void Update()
  {
    // While a level load is in progress the step counter is frozen, so the steps after 10 wait
    // until the scene has come in.
    if (Application.isLoadingLevel)
      return;

    if (m_bGameLoaded)
      return;

    m_fLoadTime = Time.time - m_fLoadTime;
    m_fLoadTime = Time.time;
    switch (m_iLoadStep)
    {
      case 10: //load WhiteSpace
        Application.LoadLevelAdditive("WhiteSpace");
        break;
      case 12:
        // Relies on the scene loaded at step 10 containing the control center object. If it is not
        // found, an error is logged.
        m_ControlCenter = (WS_ControlCenter)HelperFunctions.GetControlCenterObj().GetComponent("WS_ControlCenter");
        if (m_ControlCenter != null)
          m_ControlCenter.LoadSceneOrData("ResultScreen");
        else
          Debug.LogError("Control Center not found");
        ChangeLoadingTex(1);
        break;
      case 14:
        if (m_LoadCam != null)
          m_LoadCam.enabled = false;

        m_ControlCenter.LoadSceneOrData("GameCountdown");
        break;
      case 16:
        m_ControlCenter.LoadSceneOrData("ProfileCardSlider");
        ChangeLoadingTex(2);
        break;
      case 18:
        m_ControlCenter.LoadSceneOrData("CardSliderRoot");
	m_ControlCenter.LoadSceneOrData("SequenceBar");
        break;
      case 20:
        m_ControlCenter.LoadSceneOrData("GameSetup");
        ChangeLoadingTex(3);
        break;
      case 22:
        m_ControlCenter.LoadSceneOrData("OnlineSession");
        ChangeLoadingTex(4);
        break;
      case 24:
        m_ControlCenter.LoadSceneOrData("Statistics");
        m_ControlCenter.LoadSceneOrData("OnlineChallenge");
        ChangeLoadingTex(5);
        break;
      case 26:

        m_ControlCenter.LoadSceneOrData( "PlayerAwareness" );
        break;
      case 30:
        m_ControlCenter.InitWS();
        break;
      case 35:
        ShowWS();
        break;
      case 40:
        m_bGameLoaded = true;
        PostInitGame();
        break;
    }
    m_iLoadStep++;
  }

  void ChangeLoadingTex( int iNum )
  {
    // Replaces the main texture of the loading screen material to show a progress image.
    m_LoadingScreen.renderer.material.SetTexture( "_MainTex", m_LoadingTex[iNum] );
  }
  
  void ShowWS()
  {
    // Hides the loading screen and clears the control center's loading flag.
    m_LoadingScreen.renderer.enabled = false;
    m_ControlCenter.m_bLoadingApp = false;
  }

  public void ShowMarketingSlide( int iIndex )
  {
    // Reuses the loading screen renderer, re-enabling it to show a slide by index.
    m_LoadingScreen.renderer.enabled = true;
    m_LoadingScreen.renderer.material.SetTexture( "_MainTex", m_MarketingSlides[iIndex] );
  }

  void PostInitGame()
  {
    // check if sound was set to off, so mute it
    string sSettingsValue = WS_ProfileHandler.GetGeneralSetting( "sound" );
    // An empty value means no sound setting has been stored yet, so it is set to "on" and written
    // out. Only "off" mutes sound and clears the control center's flag; any other value leaves
    // sound on.
    if (sSettingsValue == "")
    {
      WS_ProfileHandler.StoreGeneralSetting("sound", "on");
      WS_ProfileHandler.WriteGeneralSettingsToFile();
    }
    else if (sSettingsValue == "off")
    {
      SoundManager.DisableSound();
      m_ControlCenter.m_bSoundActive = false;
    }

    // start the music
    SoundManager.PlayMusic( "bg_mus_01_maintheme_01" );

    // show the cursor on touchscreen aswell
    Screen.showCursor = true;
  }

  void AdjustQualitySettings()
  {
    // Starts from the current desktop resolution. The branches below may overwrite width and
    // height, and the result is applied full screen at the end.
    Resolution res = Screen.currentResolution;
    try
    {
      string sQuality = WS_ProfileHandler.GetGeneralSetting("quality");
      // Stored settings take priority: when a quality value exists, the stored width and height
      // are used as they are. Any quality string other than "simple" or "good", including the
      // stored "best", maps to Beautiful.
      if (sQuality != null && sQuality != "")
      {
        string sWidth = WS_ProfileHandler.GetGeneralSetting("width");
        string sHeight = WS_ProfileHandler.GetGeneralSetting("height");
        res.width = Convert.ToInt32(sWidth);
        res.height = Convert.ToInt32(sHeight);

        if (sQuality == "simple")
          QualitySettings.currentLevel = QualityLevel.Simple;
        else if (sQuality == "good")
          QualitySettings.currentLevel = QualityLevel.Good;
        else
          QualitySettings.currentLevel = QualityLevel.Beautiful;

        Debug.Log("Using screen setting from file");
      }
      else
      {
        Debug.Log("Evaluating screen setting for " + SystemInfo.graphicsMemorySize );
        // overwrite settings for lower graphics cards

        if (SystemInfo.graphicsMemorySize <= 64)
        {
          // Example: a card with 64 MB gets Simple at 800x600, or 1024x640 on Mac.
          QualitySettings.currentLevel = QualityLevel.Simple;
          res.width = 800;
          res.height = 600;

          if (Application.platform == RuntimePlatform.OSXPlayer)
          {
            res.width = 1024;
            res.height = 640;
          }
        }
        else if (SystemInfo.graphicsMemorySize <= 256)
        {
          // Between 65 and 256 MB, only exactly 128 gets Good; 192 or 256 gets Beautiful.
          if (SystemInfo.graphicsMemorySize == 128)
            QualitySettings.currentLevel = QualityLevel.Good;
          else
            QualitySettings.currentLevel = QualityLevel.Beautiful;

          // For wide screens, this picks the first listed resolution at least 1680 wide (1024 in
          // the other branch) whose aspect ratio equals the current one exactly as a float. If
          // none matches, the current resolution stays. Example: 2560x1600 (ratio 1.6) becomes
          // 1680x1050 if that is listed first.
          if (SystemInfo.graphicsMemorySize == 256 && Application.platform == RuntimePlatform.OSXPlayer)
          {
            if (res.width > 1680)
            {
              Resolution[] resolutions = Screen.resolutions;
              float fCurrentScreenRatio = (float)res.width / (float)res.height;
              float fAvailScreenRatio;
              foreach (Resolution r in resolutions)
              {                
                if (r.width >= 1680)
                {
                  fAvailScreenRatio = (float)r.width / (float)r.height;
                  if (fAvailScreenRatio == fCurrentScreenRatio)
                  {
                    Debug.Log("Ratio found for " + fAvailScreenRatio);
                    res = r;
                    break;
                  }
                }
              }
            }
          }
          else if (res.width > 1024)
          {
            Resolution[] resolutions = Screen.resolutions;
            float fCurrentScreenRatio = (float)res.width / (float)res.height;
            float fAvailScreenRatio;
            foreach (Resolution r in resolutions)
            {                
              if (r.width >= 1024)
              {
                fAvailScreenRatio = (float)r.width / (float)r.height;
                if (fAvailScreenRatio == fCurrentScreenRatio)
                {
                  Debug.Log("Ratio found for " + fAvailScreenRatio);
                  res = r;
                  break;
                }
              }
            }
          }
        }
        else
        {
          QualitySettings.currentLevel = QualityLevel.Beautiful;
        }

        // Stores the chosen level as simple, good or best, together with the resolution, so later
        // starts take the stored-settings branch.
        if (QualitySettings.currentLevel == QualityLevel.Simple)
          WS_ProfileHandler.StoreGeneralSetting("quality", "simple");
        else if (QualitySettings.currentLevel == QualityLevel.Good)
          WS_ProfileHandler.StoreGeneralSetting("quality", "good");
        else
          WS_ProfileHandler.StoreGeneralSetting("quality", "best");

        WS_ProfileHandler.StoreGeneralSetting("width", res.width.ToString());
        WS_ProfileHandler.StoreGeneralSetting("height", res.height.ToString());

        WS_ProfileHandler.WriteGeneralSettingsToFile();
      }
    }
    catch (Exception e)
    {
      // If anything throws, such as a stored width that is not a number, the error is logged and
      // quality falls back to Good. The resolution keeps whatever was assigned before the
      // exception.
      Debug.LogError(e);
      QualitySettings.currentLevel = QualityLevel.Good;
    }

    Screen.SetResolution(res.width, res.height, true);
    Debug.Log("Quality Setting: " + QualitySettings.currentLevel);
    Debug.Log("Screen Res set to " + res.width + ":" + res.height);

    // This is only logged; loading continues regardless.
    if (!SystemInfo.supportsRenderTextures)
    {
      Debug.Log("SERIOUS ERROR: Graphics card does not support render textures!");
    }
  }
}
