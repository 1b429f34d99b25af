using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsButton : MonoBehaviour
{
    [SerializeField] string iosGameId;
    [SerializeField] string androidGameId;
    [SerializeField] bool enableTestMode;
    private bool m_ads_ready_to_use = false;
    private bool m_ads_question_showing;
    public GameObject m_menu;
    public UnityEngine.UI.GraphicRaycaster m_in_game_canvas;
    public GameObject m_continue_question;
    public string gameId = string.Empty;

    void Start () {    
        gameId = null;
#if UNITY_IOS
            gameId=iosGameId;
#elif UNITY_ANDROID
        gameId = androidGameId;
#endif
        Advertisement.Initialize(gameId, enableTestMode);
        
        if (String.IsNullOrEmpty(gameId))
        {
            Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
        }
        else if (!Advertisement.isSupported)
        {
            Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
        }
        else if (Advertisement.isInitialized)
        {
            Debug.Log("Unity Ads is already initialized.");
            m_ads_ready_to_use = true;
        }
        else
        {
            Debug.Log($"Initialize Unity Ads using Game ID {gameId} with Test Mode {(enableTestMode ? "enabled" : "disabled")}.");
            Advertisement.Initialize(gameId, enableTestMode);
        }
    }

    public void ShowNormalAdd()
    {
        if (m_ads_ready_to_use)
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show("video", options);
        }
        else
        {
            m_menu.GetComponent<Menu>().PostAddShow();
        }
    }

    public void ShowRewardAdd()
    {
        ShowOptions forRewardAdd = new ShowOptions();     
        forRewardAdd.resultCallback = HandleShowResultReward;
        Advertisement.Show("rewardedVideo", forRewardAdd);
    }

    void HandleShowResultReward(ShowResult result)
    {
        Debug.Log("Reward results returned:" + result);
        m_continue_question.SetActive(false);
        switch (result)
        {
            case ShowResult.Finished:
                {
                    Frog.instance.GetFreeHearts();
                    GameManager.instance.SetContinue(true);
                    GameManager.instance.AdsPause(false);
                };break;
            case ShowResult.Skipped:
                {
                    GameManager.instance.AdsPause(false);
                };break;
            case ShowResult.Failed:
                {
                    GameManager.instance.AdsPause(false);
                }; break;
        }

        m_ads_question_showing = false;
    }

    void HandleShowResult(ShowResult result)
    {      
        m_menu.GetComponent<Menu>().PostAddShow();     
    }

    public bool GetAdsStatus()
    {

        if (Advertisement.isInitialized && Advertisement.IsReady())
        {
            m_ads_ready_to_use = true;
        }
        else
        {
            m_ads_ready_to_use = false;
            Advertisement.Initialize(gameId, enableTestMode);
        }

        return m_ads_ready_to_use;
    }

    void Update()
    {
        if(Frog.instance.m_fGameProgress > 5 &&
           Frog.instance.IsInWater() &&
           !Frog.instance.IsInJump() &&
           Frog.instance.GetNumHearts() == 0 &&
           Frog.instance.GetNumWingFlaps() == 0 &&
           StatsManager.instance.m_AllTimeStats.m_NumPlaySessions > 3 &&
           !GameManager.instance.GetContinue() &&
           GetAdsStatus() &&
           !GameManager.instance.GetAdsSessionDone() &&
           !PurchaseController.Instance.Already_bought &&
           !m_ads_question_showing   )      
        {
            m_ads_question_showing = true;
            GameManager.instance.AdsPause(true);
            m_continue_question.SetActive(true);
        }


    }
    public void DoYouWantToContinue(bool answer)
    {
        Debug.Log("Continue buttons clicked with value: " + answer);
        if (answer)
        {
            ShowRewardAdd();
        }
        else
        {
            GameManager.instance.SetAdsSessionDone(true);
            GameManager.instance.AdsPause(false);
        }

        m_continue_question.SetActive(false);
        m_ads_question_showing = false;
    }
}
