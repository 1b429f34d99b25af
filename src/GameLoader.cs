/*
 * Sets texture quality and frame-rate limits from device memory, shows a random localized loading
 * line, and loads the Game scene asynchronously.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI; // UI
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour 
{
    public Text m_LoadingFunnyText;

    public string[] m_LoadingStrings;

    void Awake()
    {
        QualitySettings.masterTextureLimit = 0;
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 60;

        // Devices with 128 MB or less get textures at a quarter of full resolution per side, and
        // those up to 512 MB get half.
        if (SystemInfo.systemMemorySize <= 128)
        {
            QualitySettings.masterTextureLimit = 2;
        }
        else if (SystemInfo.systemMemorySize <= 512)
        {
            QualitySettings.masterTextureLimit = 1;
        }
        else
        {
            QualitySettings.masterTextureLimit = 0;
        }
    }


    // Use this for initialization    
	void Start ()
    {
        // Loading starts only when the text is assigned. Only the string array's length is used,
        // since the shown text comes from the open_ localization terms.
        if (m_LoadingFunnyText != null)
        {
            int max = m_LoadingStrings.Length;

            // Random.Range with ints leaves out the upper bound, so every loading string index
            // can be picked.
            int rand = Random.Range(0, max);

            m_LoadingFunnyText.text = I2.Loc.LocalizationManager.GetTermTranslation("open_" + rand, true);

            StartCoroutine(LoadGame());
        }
	}


    IEnumerator LoadGame()
    {
        yield return  SceneManager.LoadSceneAsync("Game", LoadSceneMode.Single);
    }
   
}
