/*
 * Reveals a poem one word per frog jump. PoemMain waits for the main frog to start a jump, queues
 * the next word as a fading entry, then waits for that jump to end before looping. Update ages the
 * queued entries and folds finished ones at the front into a committed prefix. It then rebuilds
 * m_Text each frame as that prefix followed by each still-fading word, wrapped in a colour tag
 * whose alpha follows an ease-in-out curve. OnSceneReset clears the queue and both cursors,
 * unlinks two graphics layers and restarts the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class PoemManager : MonoBehaviour
{
    public static GraphicsLayer BasePlatformsLayer = null;


    /// <summary>
    /// A queued entry: start and length index into m_OriginalString, and cur_time counts up to
    /// fade_time.
    /// </summary>
    struct AppearWord
    {
        public int start;
        public int length;
        public float cur_time;
        public float fade_time;
    }
    public Text m_Text;
    string m_OriginalString;
    int m_CursorPos;
    /// <summary>
    /// Length of the fully shown prefix. IsDone compares it with the whole string, so the poem ends
    /// only after the last fade completes.
    /// </summary>
    int m_StaticCursorPos;
    public Color m_Color;

    /// <summary>
    /// Serves as both the curve's end time and every entry's fade_time, so alpha reaches 1 just as
    /// an entry is committed.
    /// </summary>
    float m_AppearTime = 1.0f;
    AnimationCurve m_AppearCurve;

    public GameObject TextCanvasPrefab;

    public GraphicsLayer m_ThreeLilies;    
    public GraphicsLayer m_BigRock;
    public GraphicsLayer[] m_Part2Layers;

    public int m_TextSize = 50;

    public string m_Poem;
    public string[] m_PoemLines;

    List<AppearWord> m_listCurrenAppearWords = new List<AppearWord>();

    public Font LightFont;



    public bool IsDone()
    {
        return m_StaticCursorPos == m_OriginalString.Length; 
    }

    void Awake()
    {
        m_OriginalString = string.Empty;
        m_CursorPos = 0;
        m_StaticCursorPos = 0;

        m_AppearCurve = AnimationCurve.EaseInOut(0, 0, m_AppearTime, 1);
    }
    /// <summary>
    /// Returns the child Text, or null after logging when the prefab has none; fader times and
    /// position are applied either way.
    /// </summary>
    Text CreateLiveText(string text, Vector3 position, int font_size, TextAnchor alignment = TextAnchor.MiddleCenter, float fadeIn = 2.0f, float fadeOut = 2.0f)
    {
        GameObject txt_go = Instantiate(TextCanvasPrefab);
        Text txt = txt_go.GetComponentInChildren<Text>();
        if (txt != null)
        {
            txt.text = text;
            txt.fontSize = font_size;
            txt.alignment = alignment;
        }
        else
        {
            Debug.LogError("Live text prefab has no Text component!");
        }

        TextFader fader = txt_go.GetComponent<TextFader>();
        if (fader != null)
        {
            fader.fadeIn = fadeIn;
            fader.fadeOut = fadeOut;
        }

        txt_go.transform.position = position;

        txt_go.GetComponentInChildren<ParallaxSprite>().Init();

        return txt;
    }

    // Use this for initialization
    void Start()
    {
        Frog.OnSceneReset += OnSceneReset;
        StartCoroutine("PoemMain");

        m_PoemLines = m_Poem.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
    }
    void OnDestroy()
    {
        Frog.OnSceneReset -= OnSceneReset;
    }
    /// <summary>
    /// Skips layers flagged m_Disabled from BasePlatformsLayer onward and hands newLayer, enabled,
    /// to LayerChain_AddBefore on the first active one; if no layer is active it only logs.
    /// </summary>
    void InsertLayerAfterCurrentLayer(GraphicsLayer newLayer)
    {
        GraphicsLayer prev = BasePlatformsLayer;
        while (prev != null && prev.m_Disabled)
        {
            prev = prev.m_NextLayer;
        }

        if (prev != null)
        {
            newLayer.enabled = true;
            newLayer.m_Disabled = false;

            prev.LayerChain_AddBefore(newLayer, true);
        }
        else
        {
            Debug.LogError("Couldn't find the active graphics layer!");
        }
    }
    IEnumerator WaitForJump()
    {
        while (!Frog.GetMainFrog().m_bJumping)
        {
            yield return null;
        }
    }
    IEnumerator WaitForJumpEnd()
    {
        while (Frog.GetMainFrog().m_bJumping)
        {
            yield return null;
        }
    }
    /// <summary>
    /// Midpoint of the camera's x and GetRightEdge, e.g. 10 and 20 give 15.
    /// </summary>
    float GetNewTextSpot()
    {
        return ((FrogCamera.instance.m_Transform.position.x + FrogCamera.instance.GetRightEdge()) * 0.5f );
    }

    IEnumerator PoemMain()
    {
        m_OriginalString = m_Poem;
        while (!IsDone())
        {
            // One word per jump: the next word waits for this jump to end and another to begin.
            yield return StartCoroutine(WaitForJump());
            ShowNextWord();
            yield return StartCoroutine(WaitForJumpEnd());
        }
    }

    public void OnSceneReset()
    {
        m_listCurrenAppearWords.Clear();
        m_CursorPos = 0;
        m_StaticCursorPos = 0;

        // A set m_NextLayer is taken to mean the layer is linked into the chain.
        if (m_ThreeLilies.m_NextLayer != null)
        {
            m_ThreeLilies.LayerChain_Remove();
        }
        if (m_BigRock.m_NextLayer != null)
        {
            m_BigRock.LayerChain_Remove();
        }

        StopCoroutine("PoemMain");
        StartCoroutine("PoemMain");
    }

    void ShowNextWord()
    {
        // A space ends the word and stays in it, so "lily pad" yields "lily " then "pad". A
        // newline ends the word before it. When the scan starts on a newline, that newline and the
        // next character are consumed and scanning goes on.
        int start = m_CursorPos;
        while (m_CursorPos < m_OriginalString.Length)
        {
            if (m_OriginalString[m_CursorPos] == ' ' || m_OriginalString[m_CursorPos] == '\n')
            {
                if (m_OriginalString[m_CursorPos] == ' ')
                {
                    ++m_CursorPos;
                    break;
                }
                else
                {
                    if (m_CursorPos != start)
                    {
                        break;
                    }
                    else
                    {
                        ++m_CursorPos;
                    }
                }
            }

            ++m_CursorPos;
        }

        if (m_CursorPos - start > 0)
        {
            AppearWord w;
            w.start = start;
            w.length = m_CursorPos - start;
            w.cur_time = 0.0f;
            w.fade_time = m_AppearTime;
            m_listCurrenAppearWords.Add(w);
        }
    }
    /// <summary>
    /// Same scan as ShowNextWord minus the space rule, so the entry runs to the next newline.
    /// </summary>
    void ShowNextLine()
    {
        int start = m_CursorPos;
        while (m_CursorPos < m_OriginalString.Length)
        {
            if (m_OriginalString[m_CursorPos] == '\n')
            {
                if (m_CursorPos != start)
                {
                    break;
                }
                else
                {
                    ++m_CursorPos;
                }
            }

            ++m_CursorPos;
        }

        if (m_CursorPos - start > 0)
        {
            AppearWord w;
            w.start = start;
            w.length = m_CursorPos - start;
            w.cur_time = 0.0f;
            w.fade_time = m_AppearTime;
            m_listCurrenAppearWords.Add(w);
        }
    }

    void Update ()
    {
        if(m_listCurrenAppearWords.Count != 0)
        {
            for (int i = 0; i < m_listCurrenAppearWords.Count; ++i)
            {
                AppearWord w = m_listCurrenAppearWords[i];
                w.cur_time += Time.deltaTime;

                // Only the front entry is removed when done; its length is added to
                // m_StaticCursorPos and i steps back so the new front is checked this frame. A
                // done entry behind an unfinished one is not written back, so it waits and the
                // committed prefix stays contiguous.
                if (w.cur_time >= w.fade_time)
                {
                    w.cur_time = w.fade_time;
                    if (i == 0)
                    {
                        m_listCurrenAppearWords.RemoveAt(i);
                        m_StaticCursorPos += w.length;
                        --i;
                    }
                }                
                else
                {
                    m_listCurrenAppearWords[i] = w;
                }
            }

            if (m_StaticCursorPos > 0)
            {
                m_Text.text = m_OriginalString.Substring(0, m_StaticCursorPos);
            }
            else
            {
                m_Text.text = string.Empty;
            }
    
            // Fading entries follow the prefix in queue order as white text; alpha 0 gives tag
            // colour FFFFFF00 and alpha 1 gives FFFFFFFF.
            for (int i = 0; i < m_listCurrenAppearWords.Count; ++i)
            {
                AppearWord w = m_listCurrenAppearWords[i];
                float a = Mathf.Clamp01(m_AppearCurve.Evaluate(w.cur_time));

                Color c = Color.white;
                c.a = a;

                m_Text.text += "<color=#" + FormatColor(c) + ">" + m_OriginalString.Substring(w.start, w.length) + "</color>";
            }

            Frog.GetMainFrog().GetNormalFrogFrame();
        }
    }
    /// <summary>
    /// Two uppercase hex digits per channel in RGBA order, each channel scaled to 0..255 and
    /// rounded.
    /// </summary>
    string FormatColor(Color c)
    {
        string str_hex = Mathf.RoundToInt(c.r * 255.0f).ToString("X2");
        str_hex += Mathf.RoundToInt(c.g * 255.0f).ToString("X2");
        str_hex += Mathf.RoundToInt(c.b * 255.0f).ToString("X2");

        str_hex += Mathf.RoundToInt(c.a * 255.0f).ToString("X2");

        return str_hex;
    }
};
