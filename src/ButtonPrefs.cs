/*
 * Runs the control-layout settings screen: it loads, resets and saves the anchored positions of
 * six buttons and an opacity slider. On Start the values come from PlayerPrefs, or from hardcoded
 * defaults until the first Save has written "defaultNo". Every frame, Update shows the slider as a
 * percentage and applies it as the alpha of each image in buttons. The static saved flag is
 * cleared by ButtonPositions and ResetSettings and set by Save. Back checks that flag, plus any
 * slider change, to choose between the unsaved-changes warning and loading the "Entry" scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonPrefs : MonoBehaviour
{
    public RectTransform leftDir;
    public RectTransform rightDir, upDir, swap, jump, hit;
    public Image[] buttons;
    public GameObject savedText, warning;
    public GameObject yes, no;
    public Slider slider;
    public Text sliderText;
    float leftDirPosX, leftDirPosY, rightDirPosX, rightDirPosY;
    float upDirPosX, upDirPosY, swapPosX, swapPosY, jumpPosX, jumpPosY, hitPosX, hitPosY;
    /// <summary>
    /// Persisted under "defaultNo"; only Save writes it, and always as 1, which marks that saved
    /// positions exist.
    /// </summary>
    int defaultNo;
    /// <summary>
    /// True means there are no unsaved changes; Start and Save set it, while ResetSettings and
    /// every ButtonPositions method clear it.
    /// </summary>
    public static bool saved;
    /// <summary>
    /// Slider value at load or at the last Save; Back compares against it because moving the slider
    /// never clears saved by itself.
    /// </summary>
    float sliderStartValue;

    // Start is called before the first frame update
    void Start()
    {
        saved = true;
        savedText.SetActive(false);
        warning.SetActive(false);
        
        // GetInt returns 0 for a missing key, so a player who has never saved gets the defaults
        // below, which are the same values ResetSettings uses.
        if (PlayerPrefs.GetInt("defaultNo") == 0)
        {
            leftDir.anchoredPosition = new Vector2(50.00012f, 59f);
            rightDir.anchoredPosition = new Vector2(153f, 59f);
            upDir.anchoredPosition = new Vector2(101.5f, 160.9f);
            swap.anchoredPosition = new Vector2(0f, 59f);
            jump.anchoredPosition = new Vector2(-155.2f, 59f);
            hit.anchoredPosition = new Vector2(-53.09998f, 59f);
            slider.value = 0.6f;
        }
        else
        {
            leftDir.anchoredPosition = new Vector2(PlayerPrefs.GetFloat("leftDirPosX"), PlayerPrefs.GetFloat("leftDirPosY"));
            rightDir.anchoredPosition = new Vector2(PlayerPrefs.GetFloat("rightDirPosX"), PlayerPrefs.GetFloat("rightDirPosY"));
            upDir.anchoredPosition = new Vector2(PlayerPrefs.GetFloat("upDirPosX"), PlayerPrefs.GetFloat("upDirPosY"));
            swap.anchoredPosition = new Vector2(PlayerPrefs.GetFloat("swapPosX"), PlayerPrefs.GetFloat("swapPosY"));
            jump.anchoredPosition = new Vector2(PlayerPrefs.GetFloat("jumpPosX"), PlayerPrefs.GetFloat("jumpPosY"));
            hit.anchoredPosition = new Vector2(PlayerPrefs.GetFloat("hitPosX"), PlayerPrefs.GetFloat("hitPosY"));
            slider.value = PlayerPrefs.GetFloat("sliderValue");
        }
        sliderStartValue = slider.value;
    }

    // Update is called once per frame
    void Update()
    {
        // Example: a slider value of 0.6 shows "60%" and gives every image an alpha of 0.6; F0
        // rounds to a whole percent.
        sliderText.text = (slider.value * 100).ToString("F0") + "%";
        for(int i = 0;i < buttons.Length; i++)
        {
            // Color is a struct, so it is copied, its alpha changed, and the copy assigned back.
            var tempColor = buttons[i].color;
            tempColor.a = slider.value;
            buttons[i].color = tempColor;
        }
    }

    public void ResetSettings()
    {
        leftDir.anchoredPosition = new Vector2(50.00012f, 59f);
        rightDir.anchoredPosition = new Vector2(153f, 59f);
        upDir.anchoredPosition = new Vector2(101.5f, 160.9f);
        swap.anchoredPosition = new Vector2(0f, 59f);
        jump.anchoredPosition = new Vector2(-155.2f, 59f);
        hit.anchoredPosition = new Vector2(-53.09998f, 59f);
        slider.value = 0.6f;
        // The defaults are not written to PlayerPrefs here; until Save runs, a restart reloads the
        // last saved layout, and Back will warn.
        saved = false;
    }

    public void Save()
    {
        leftDirPosX = leftDir.anchoredPosition.x;
        leftDirPosY = leftDir.anchoredPosition.y;
        rightDirPosX = rightDir.anchoredPosition.x;
        rightDirPosY = rightDir.anchoredPosition.y;
        upDirPosX = upDir.anchoredPosition.x;
        upDirPosY = upDir.anchoredPosition.y;
        swapPosX = swap.anchoredPosition.x;
        swapPosY = swap.anchoredPosition.y;
        jumpPosX = jump.anchoredPosition.x;
        jumpPosY = jump.anchoredPosition.y;
        hitPosX = hit.anchoredPosition.x;
        hitPosY = hit.anchoredPosition.y;
        defaultNo = 1;
        PlayerPrefs.SetInt("defaultNo", defaultNo);
        PlayerPrefs.SetFloat("leftDirPosX", leftDirPosX);
        PlayerPrefs.SetFloat("leftDirPosY", leftDirPosY);
        PlayerPrefs.SetFloat("rightDirPosX", rightDirPosX);
        PlayerPrefs.SetFloat("rightDirPosY", rightDirPosY);
        PlayerPrefs.SetFloat("upDirPosX", upDirPosX);
        PlayerPrefs.SetFloat("upDirPosY", upDirPosY);
        PlayerPrefs.SetFloat("swapPosX", swapPosX);
        PlayerPrefs.SetFloat("swapPosY", swapPosY);
        PlayerPrefs.SetFloat("jumpPosX", jumpPosX);
        PlayerPrefs.SetFloat("jumpPosY", jumpPosY);
        PlayerPrefs.SetFloat("hitPosX", hitPosX);
        PlayerPrefs.SetFloat("hitPosY", hitPosY);
        PlayerPrefs.SetFloat("sliderValue", slider.value);
        // Started by name, so the string must match the SaveText method exactly.
        StartCoroutine("SaveText");
        // Moves the baseline so that Back no longer sees the saved slider value as a change.
        sliderStartValue = slider.value;
        saved = true;
    }
    IEnumerator SaveText()
    {
        savedText.SetActive(true);
        yield return new WaitForSeconds(1f);
        savedText.SetActive(false);
    }

    public void Back()
    {
        // This is an exact float comparison, so a slider moved away and then back to a slightly
        // different value still counts as unsaved.
        if(slider.value != sliderStartValue)
        {
            saved = false;
        }
        if (!saved)
        {
            warning.SetActive(true);
        }
        else
        {
            SceneManager.LoadSceneAsync("Entry");
        }
    }

    /// <summary>
    /// Leaves without saving; PlayerPrefs keep the last saved values, so the next visit reloads
    /// those.
    /// </summary>
    public void Yes()
    {
        yes.SetActive(false);
        no.SetActive(false);
        SceneManager.LoadSceneAsync("Entry");
    }

    public void No()
    {
        warning.SetActive(false);
    }
}
