/*
 * Runs one level of a word-finding game on a 4x4 letter grid. Start reads the level's "key-model"
 * line from the text asset and lays out cell positions. It places the key word along a random walk
 * of adjacent cells and fills the other cells with random letters. While the button is held,
 * Update hit-tests the pointer every second frame, marking cells, appending their letters to
 * resultStr and drawing a line through them; on release the string is compared with the key. A
 * match or a spent hint advances CURR_LEVEL, opens the success canvas and may show an ad. Hints
 * and level are stored through Common.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class GameController : MonoBehaviour
{

    /// <summary>
    /// Grid size used by GetPos, the walk, GetNeighbors and the touch arrays; a key longer than 16
    /// letters cannot fit.
    /// </summary>
    private int max_row = 4;
    private int max_col = 4;


    [Header("Interface")]
    public Text textGameLevel;
    public Text textFill;
    public Image imgFill;
    public Text textModel;
    public Text textSearch;
    public Text textAnswerAvail;
    public GameObject canvasGuide;

    [Header("GameSuccess")]
    public GameObject canvasGS;
    public Text textWords;
    public Text textLevel;

    [Header("Prefab")]
    public GameObject letterPrefab;
    public GameObject letterFocusPrefab;
    

    public TextAsset texAsset;
    /// <summary>
    /// Cleared once the level is solved or a hint is spent, which stops Update from taking input
    /// and blocks a second hint.
    /// </summary>
    private bool touchAllowed = true;
    private bool gameEnded = false;
    private bool isMouseMoving;

    //Others
    private string[] alphabet = new string[26] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z" };

    /// <summary>
    /// letters, touchArr and gPosArr are parallel arrays indexed [row, col] over the same cells.
    /// </summary>
    private GameObject[,] letters;
    private bool[,] touchArr;
    private int countMove;
    private Vector2[,] gPosArr;









    /// <summary>
    /// keyStr is the word to find, modelStr the word shown as its clue, and resultStr the letters
    /// touched so far in the current stroke.
    /// </summary>
    private string modelStr = string.Empty;
    private string keyStr = string.Empty;
    private string resultStr = string.Empty;
    /// <summary>
    /// gDesignWidth is one cell's width in screen pixels, set by GetPos. item_scale is that width
    /// divided by the tile sprite's pixel width.
    /// </summary>
    private float gDesignWidth = 1f;
    private float item_scale = 1f;




    public static GameController Inst;

    LineRenderer lineRenderer;

    List<INDEX> touchIndexLst = new List<INDEX>();
    List<GameObject> arrowInstLst = new List<GameObject>();








    private void Awake()
    {
        // orthographicSize is half the view height in world units, so this makes one world unit
        // 100 pixels; a 1920-pixel-high screen gives size 9.6.
        Camera.main.orthographicSize = Screen.height / 100f / 2f;
        Application.targetFrameRate = 60;

        // The field is not carried across scenes. After a reload, Unity's overloaded null check
        // treats the destroyed old controller as null, so the new one takes over.
        if (Inst == null)
        {
            Inst = this;
        }
        else
        {
            if (Inst != this)
                Destroy(this.gameObject);
        }
    }



    void Start()
    {
        //First time playing, give the starting hints and show the guide.
        if(Common.GetIntVal(Common.GAME_BEGAN) == 0)
        {
            // First launch only: the flag is set, 5 hints are granted and the guide is shown.
            Common.SetIntVal(Common.GAME_BEGAN, 1);
            Common.SetIntVal(Common.CURR_HINTS, 5);
            canvasGuide.gameObject.SetActive(true);
        }

        //Configure
        gPosArr = GetPos(max_row, max_col, ref gDesignWidth);
        item_scale = gDesignWidth / letterPrefab.GetComponent<SpriteRenderer>().sprite.rect.width;

        touchArr = new bool[max_row, max_col];
        // The array is new and all false here, and only true cells touch letters, so running
        // before letters exist is fine.
        ResetTouchArr(max_row, max_col);

        int currLevel = Common.GetIntVal(Common.CURR_LEVEL);
        // Once every level is done, play wraps back to level 0.
        if(currLevel >= Common.MAX_LEVEL)
        {
            currLevel = 0;
            Common.SetIntVal(Common.CURR_LEVEL, currLevel);
        }

        string lineStr = ReadAllLines(texAsset, currLevel);
        // The part before the dash is the hidden key and the part after is the clue; with
        // "cold-hot", keyStr is "cold" and modelStr is "hot".
        string[] lineArr = lineStr.Split('-');
        modelStr = lineArr[1];
        keyStr = lineArr[0];

        string fillStr = string.Empty;
        // Shows the first letter followed by " _ " for each other letter, so "cold" displays as "C
        // _  _  _ ".
        for(int i = 0; i < keyStr.Length; i++)
        {
            if(i == 0)
            {
                fillStr += keyStr[i].ToString();
            }
            else
            {
                fillStr += " _ ";
            }
        }


        UpdateText(textGameLevel, (currLevel + 1).ToString());
        UpdateText(textModel, modelStr.ToUpper());
        UpdateText(textSearch, fillStr.ToUpper());
        UpdateText(textFill, Common.STR_FILL + " " + modelStr.ToUpper());


        // The walk can end short when it boxes itself in, so it is retried. After about 500
        // retries the short path is kept and the leftover key letters are never placed.
        List<INDEX> tmpLst = DFS(keyStr.Length);
        int rs = 0;
        while (tmpLst.Count < keyStr.Length)
        {
            rs++;
            Debug.Log("Re-Random.");
            tmpLst = DFS(keyStr.Length);
            if (rs > 500)
                break;
        }
        letters = new GameObject[max_row, max_col];
        for (int i = 0; i < max_row; i++)
        {
            for (int j = 0; j < max_col; j++)
            {
                string inst_str = string.Empty;
                // A cell on the path gets the key letter at its path position, so following the
                // path in order spells the key. Random filler letters may repeat key letters.
                int pos = PosInLst(i, j, tmpLst);
                if (pos > -1)
                {
                    inst_str = keyStr[pos].ToString();
                }
                else
                {
                    inst_str = RndLetter();
                }
                // The object's name is the letter, which CheckMouseMoveOverLetters appends to
                // resultStr.
                letters[i, j] = InstGO(letterPrefab, gPosArr[i, j], gDesignWidth, inst_str, 20);
            }
        }

        // Line width scales with screen width against 750 pixels: 0.2 at 750 wide, 0.288 at 1080.
        float width = 0.2f * Screen.width / 750;
        lineRenderer = gameObject.GetComponent<LineRenderer>();

        lineRenderer.startWidth = width;
        lineRenderer.endWidth = width;

        int hints = Common.GetIntVal(Common.CURR_HINTS);
        textAnswerAvail.text = "KEY (" + hints.ToString() + ")";

        // Starts loading an interstitial now so one can be ready by the time the level ends.
        Common.CreateAds();
    }

    /// <summary>
    /// Returns the cell's position in the path, or -1 when the cell is not on it.
    /// </summary>
    private int PosInLst(int i, int j, List<INDEX> lst)
    {
        int ans = -1;
        for(int a = 0; a < lst.Count; a++)
        {
            if(i == lst[a].i && j == lst[a].j)
            {
                ans = a;
                break;
            }
        }
        return ans;
    }

    /// <summary>
    /// Random walk: it starts at a random cell and each step moves to a random unvisited cell among
    /// the up to 8 neighbours, diagonals included. When none remain, that step and every later step
    /// add nothing, because the last cell does not change. The caller therefore checks the path's
    /// length.
    /// </summary>
    private List<INDEX> DFS(int length)
    {
        List<INDEX> path = new List<INDEX>();

        int f_i = RndInt(0, max_row);
        int f_j = RndInt(0, max_col);
        path.Add(new INDEX(f_i, f_j));

        for (int i = 1; i < length; i++)
        {
            INDEX prev_index = path[path.Count - 1];
            List<INDEX> neighborLst = GetNeighbors(prev_index.i, prev_index.j);

            RemoveSameIndexFromNeighborLst(path, neighborLst);

            if (neighborLst.Count > 0)
            {
                int rnd = RndInt(0, neighborLst.Count);
                path.Add(neighborLst[rnd]);
            }
        }
        return path;
    }



    /// <summary>
    /// Removes, in place, every neighbour already on the path. nbPos advances only when an item is
    /// kept, because RemoveAt shifts the next item into nbPos. With [A,B,C] and A on the path, A is
    /// removed, then B is checked at index 0 and C at index 1.
    /// </summary>
    private void RemoveSameIndexFromNeighborLst(List<INDEX> _searchingLst, List<INDEX> _neighborLst)
    {
        int nbLength = _neighborLst.Count;
        int nbPos = 0;
        for (int i = 0; i < nbLength; i++)
        {
            bool flg = false;
            for (int l = 0; l < _searchingLst.Count; l++)
            {
                if (IsSameIndex(_searchingLst[l], _neighborLst[nbPos]))
                {
                    flg = true;
                    _neighborLst.RemoveAt(nbPos);
                    break;
                }
            }
            if (!flg)
            {
                nbPos++;
            }
        }
    }

    /// <summary>
    /// If same index, return true, otherwise return false.
    /// </summary>
    private bool IsSameIndex(INDEX index0, INDEX index1)
    {
        if (index0.i == index1.i && index0.j == index1.j)
        {
            return true;
        }
        return false;
    }



    /// <summary>
    /// Returns the surrounding cells clipped to the grid: 3 for a corner, 5 for an edge cell and 8
    /// for an inner cell.
    /// </summary>
    private List<INDEX> GetNeighbors(int i, int j)
    {
        List<INDEX> ans = new List<INDEX>();
        for (int m = i - 1; m <= i + 1; m++)
        {
            for (int n = j - 1; n <= j + 1; n++)
            {
                bool cond0 = (m >= 0 && m < max_row);
                bool cond1 = (n >= 0 && n < max_col);
                bool cond2 = (m == i && n == j);
                if (cond0 && cond1 && (!cond2))
                {
                    ans.Add(new INDEX(m, n));
                }
            }
        }
        return ans;
    }

    /// <summary>
    /// The integer overload excludes end, so RndInt(0, 4) gives 0 to 3.
    /// </summary>
    private int RndInt(int start, int end)
    {
        return UnityEngine.Random.Range(start, end);
    }

    private string RndLetter()
    {
        int rndLetterIdx = UnityEngine.Random.Range(0, alphabet.Length);
        return alphabet[rndLetterIdx];
    }

    void Update()
    {
        if (touchAllowed && !gameEnded)
        {
            // A press starts tracking and tests the pointer at once; a release stops tracking and
            // judges the stroke.
            if (Input.GetMouseButtonDown(0))
            {
                isMouseMoving = true;
                CheckMouseMoveOverLetters(Input.mousePosition);
                countMove = 0;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                isMouseMoving = false;
                countMove = 0;
                CheckResult();
            }

            if (isMouseMoving)
            {
                countMove += 1;
                // Try touching each 2 frames.
                if (countMove == 2)
                {
                    CheckMouseMoveOverLetters(Input.mousePosition);
                    countMove = 0;
                }
            }
        }
    }



    /// <summary>
    /// Only cells marked as touched have their normal sprite and scale restored.
    /// </summary>
    private void ResetTouchArr(int numRow, int numCol)
    {
        for (int i = 0; i < numRow; i++)
        {
            for (int j = 0; j < numCol; j++)
            {
                if (touchArr[i, j])
                {
                    touchArr[i, j] = false;
                    letters[i, j].transform.localScale = new Vector2(1.0f * item_scale, 1.0f * item_scale);
                    letters[i, j].GetComponent<SpriteRenderer>().sprite = letterPrefab.GetComponent<SpriteRenderer>().sprite;
                }
            }
        }
    }

    /// <summary>
    /// Any release that does not spell the key clears the whole selection, so the word must be
    /// traced in one stroke.
    /// </summary>
    private void CheckResult()
    {
        Debug.Log(resultStr);
        if (resultStr == this.keyStr)
        {
            Debug.Log("found.");
            // Input is shut off before the delay so no further stroke can start while the success
            // screen waits.
            touchAllowed = false;
            StartCoroutine(GameSuccess(0.5f));
            return;
        }
        else
        {
            resultStr = string.Empty;
            UpdateText(textFill, Common.STR_FILL + " " + modelStr.ToUpper());

            touchIndexLst.Clear();
            ResetTouchArr(max_row, max_col);
            ResetLineRenderer();
        }
    }

    /// <summary>
    /// The stored level advances after the wait. The label then shows the level just finished:
    /// stored 0 is displayed as 1, and the success screen stores 1 and shows "LEVEL 1".
    /// </summary>
    private IEnumerator GameSuccess(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        int currLevel = Common.GetIntVal(Common.CURR_LEVEL) + 1;
        canvasGS.gameObject.SetActive(true);
        UpdateText(textWords, modelStr + " vs. " + keyStr);
        UpdateText(textLevel, "LEVEL " + currLevel.ToString());
        Common.SetIntVal(Common.CURR_LEVEL, currLevel);

        // RndInt(1, 3) returns 1 or 2, so the ad check follows after 0.1 or 0.2 seconds.
        StartCoroutine(ShowAds(RndInt(1, 3) / 10.0f));
    }





    //Instantiate
    private GameObject InstGO(GameObject _go, Vector2 pos, float gDesignWidth, string name, int zOrder = 0)
    {
        // The label draws one sorting order above its tile so it stays visible. The local
        // item_scale uses the same formula as the field.
        GameObject inst = Instantiate(_go, pos, Quaternion.identity);
        inst.GetComponent<SpriteRenderer>().sortingOrder = zOrder;
        float item_scale = gDesignWidth / inst.GetComponent<SpriteRenderer>().sprite.rect.width;
        inst.transform.localScale = new Vector2(item_scale, item_scale);
        inst.name = name;
        inst.GetComponentInChildren<TextMeshPro>().text = name.ToUpper();
        inst.GetComponentInChildren<TextMeshPro>().sortingOrder = zOrder + 1;
        return inst;
    }

    /// <summary>
    /// Returns the letter's position in alphabet, or -1 when the string is not one of the lowercase
    /// letters.
    /// </summary>
    private int FindIndex(string _letter)
    {
        int ans = -1;
        for (int i = 0; i < alphabet.Length; i++)
        {
            if (alphabet[i] == _letter)
            {
                ans = i;
                break;
            }
        }
        return ans;
    }

    //INPUT
    private void CheckMouseMoveOverLetters(Vector2 pos)
    {
        // Selects the first untouched cell whose square holds the pointer. Both loops then break,
        // so one call adds at most one cell. Cells already touched are skipped, so a cell cannot
        // join the stroke twice.
        for (int i = 0; i < max_row; i++)
        {
            bool flg = false;
            for (int j = 0; j < max_col; j++)
            {
                if (!touchArr[i, j])
                {
                    Vector2 p = Camera.main.WorldToScreenPoint(letters[i, j].transform.position);
                    // A square of side gDesignWidth pixels centred on the tile's screen point,
                    // tested against the pointer position in pixels.
                    if (new Rect(p.x - gDesignWidth / 2, p.y - gDesignWidth / 2, gDesignWidth, gDesignWidth).Contains(pos))
                    {
                        touchArr[i, j] = true;

                        letters[i, j].GetComponent<SpriteRenderer>().sprite = letterFocusPrefab.GetComponent<SpriteRenderer>().sprite;
                        letters[i, j].transform.localScale = new Vector2(1.15f * item_scale, 1.15f * item_scale);
                        TouchSound();

                        touchIndexLst.Add(new INDEX(i, j));
                        DrawLineRenderer();

                        resultStr += letters[i, j].name;
                        UpdateText(textFill, resultStr.ToUpper());

                        flg = true;
                        break;
                    }
                }

            }
            if (flg)
                break;
        }
    }

    /// <summary>
    /// The board width is the screen width capped at 0.72 of the height. Each item is
    /// width/(numCol+2) wide, and the two spare items' worth of space is split into numCol+1 equal
    /// gaps. On a 1080x1920 screen: items are 180, gaps 72 and the board starts 420 pixels up, so
    /// column centres fall at 162, 414, 666 and 918. Screen y grows upward, so row 0 is the bottom
    /// row.
    /// </summary>
    private Vector2[,] GetPos(int numRow, int numCol, ref float _gDesignWidth)
    {
        Vector2[,] ans = new Vector2[numRow, numCol];
        float width = Screen.width;
        if (width > 0.72f * Screen.height)
        {
            width = 0.72f * Screen.height;
        }
        float itemWidth = width / (numCol + 2);
        float gap = itemWidth * 2 / (numCol + 1);
        _gDesignWidth = itemWidth;
        float fxPos = (Screen.width - (numCol + 2) * itemWidth) / 2;
        float fyPos = (Screen.height - width) / 2;

        float yPos = fyPos - itemWidth / 2;
        for (int i = 0; i < numRow; i++)
        {
            yPos += gap + itemWidth;
            float xPos = fxPos - itemWidth / 2;
            for (int j = 0; j < numCol; j++)
            {
                xPos += gap + itemWidth;
                ans[i, j] = Camera.main.ScreenToWorldPoint(new Vector2(xPos, yPos));
            }
        }
        return ans;
    }

    private void TouchSound()
    {
        Common.TouchSound();
    }



    //Line Renderer
    private void DrawLineRenderer()
    {
        // Runs the line through the touched cells' centres in the order they were touched.
        lineRenderer.positionCount = touchIndexLst.Count;
        for (int i = 0; i < touchIndexLst.Count; i++)
        {
            lineRenderer.SetPosition(i, gPosArr[touchIndexLst[i].i, touchIndexLst[i].j]);
        }
    }

    /// <summary>
    /// Clears the line and destroys every object in arrowInstLst, always taking the front item as
    /// the list shrinks.
    /// </summary>
    private void ResetLineRenderer()
    {
        lineRenderer.positionCount = 0;
        int arrowCount = arrowInstLst.Count;
        for (int i = 0; i < arrowCount; i++)
        {
            GameObject go = arrowInstLst[0];
            arrowInstLst.RemoveAt(0);
            Destroy(go);
        }
    }

    private void UpdateText(Text txt, string s)
    {
        txt.text = s;
    }

    /// <summary>
    /// Returns the line at position pos of textFile.
    /// </summary>
    private string ReadAllLines(TextAsset textFile, int pos)
    {
        string[] stringSeparators = { "\n" };
        // Lines are split on "\n" and any "\r" is stripped so files with CRLF endings work. pos
        // must be below the line count.
        string[] s = textFile.text.Split(stringSeparators, StringSplitOptions.None);
        for (int i = 0; i < s.Length; i++)
        {
            s[i] = s[i].Replace("\n", string.Empty);
            s[i] = s[i].Replace("\r", string.Empty);
        }
        return s[pos];
    }



    //BUTTON
    public void NextOnClick()
    {
        Common.ClickSound();
        // Reloading the scene makes Start read the level that GameSuccess already stored.
        SceneManager.LoadScene("GameScene");
    }

    public void RateOnClick()
    {
        Common.ClickSound();
        Common.Rate();
    }

    public void HomeOnClick()
    {
        Common.ClickSound();
        Common.Home();
    }

    public void MoreHintsOnClick()
    {
        Common.ClickSound();
        MoreHints();
    }

    public void HintPlusOnClick()
    {
        Common.ClickSound();
        MoreHints();
    }
    /// <summary>
    /// Every hint button goes through the rewarded video. Hints are added only later, when
    /// RewardAds reports a finished view.
    /// </summary>
    private void MoreHints()
    {
        Common.PlayReward();
    }
    public void MoreHintsInGame()
    {
        Common.ClickSound();
        MoreHints();
    }
    public void AnswerOnClick()
    {
        Common.ClickSound();

        int hints = Common.GetIntVal(Common.CURR_HINTS);
        // Using a hint solves the level outright; with no hints, or once the level is solved, the
        // press does nothing.
        if (hints > 0 && touchAllowed)
        {
            // The hint is spent and saved before the success coroutine starts.
            Common.SetIntVal(Common.CURR_HINTS, hints - 1);
            UpdateText(textAnswerAvail, "KEY (" + (hints - 1).ToString() + ")");
            touchAllowed = false;
            StartCoroutine(GameSuccess(0.3f));
        }
    }
    


    public void RewardSuccess(int bonusVal)
    {
        // Adds the bonus to the stored count, saves it and refreshes the label.
        int hints = Common.GetIntVal(Common.CURR_HINTS) + bonusVal;
        Common.SetIntVal(Common.CURR_HINTS, hints);
        UpdateText(textAnswerAvail, "KEY (" + hints.ToString() + ")");
    }
    private IEnumerator ShowAds(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Common.ShowAds();
    }

    public void GuideOnClick()
    {
        Common.ClickSound();
        canvasGuide.SetActive(false);
    }
}

/// <summary>
/// A cell coordinate held as a reference type. Matching uses IsSameIndex or PosInLst, which compare
/// the i and j fields rather than references.
/// </summary>
internal class INDEX
{
    public int i;
    public int j;
    public INDEX(int _i, int _j)
    {
        this.i = _i;
        this.j = _j;
    }
}
