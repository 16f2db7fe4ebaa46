/*
 * Runs the logo scene. On wake it initialises save data. When DataIOManager reports the old
 * PDSaveData file, it copies that file's values into the current save store and then deletes the
 * old files. The Start coroutine then waits, plays the logo sound if sound is on, fades the logo
 * sprite in and out, and loads the Game scene asynchronously. Meanwhile Update toggles an exit
 * popup whose texts come from the text data store, and isShowPopup tracks whether the popup is
 * open.
 */
using System.Collections;
using UnityEngine;

using Macaron;

public class LogoSceneChange : MonoBehaviour
{
    public SpriteRenderer logoSprite;
    public GameObject loadingObj;
    public AudioSource audioSource;

    /// <summary>
    /// Fully transparent white; Start changes only its alpha and copies it to the sprite at each
    /// step.
    /// </summary>
    private Color logoColor = new Color(1f, 1f, 1f, 0f);

    public PopupTextManager exitPopupTextManager;
    /// <summary>
    /// Mirrors whether the exit popup is open; only OpenExitPopup and CloseExitPopup change it.
    /// </summary>
    private bool isShowPopup = false;

    void Awake()
    {
        // Runs before the migration below, which writes through DataIOUtil.
        DataIOUtil.InitData();

        /// Save Data Setting ///
        bool isOldTSVExist = DataIOManager.CheckOldTSVExist("PDSaveData");
        if (isOldTSVExist)
        {
            Debug.Log("OLD_GLMANAGER");
            // Rows 0 to 13 of the old save table map one to one onto the save types below. An
            // exception in those unwrapped reads ends Awake before any old file is deleted.
            GLManager.LoadAllData();

            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.HIGHSCORE, GLManager.saveDataTableList[0]["saveValue"]);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.SOUNDONOFF, GLManager.saveDataTableList[1]["saveValue"]);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.DEAD, GLManager.saveDataTableList[2]["saveValue"]);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.DEADFRONT, GLManager.saveDataTableList[3]["saveValue"]);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.DEADBACK, GLManager.saveDataTableList[4]["saveValue"]);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.DRIBBLE, GLManager.saveDataTableList[5]["saveValue"]);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.SHOOT, GLManager.saveDataTableList[6]["saveValue"]);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.KILLBOSS1, GLManager.saveDataTableList[7]["saveValue"]);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.KILLBOSS2, GLManager.saveDataTableList[8]["saveValue"]);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.KILLBOSS3, GLManager.saveDataTableList[9]["saveValue"]);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.KILLBOSS4, GLManager.saveDataTableList[10]["saveValue"]);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.TUTORIAL, GLManager.saveDataTableList[11]["saveValue"]);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.HIGHPERFECT, GLManager.saveDataTableList[12]["saveValue"]);
            DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.RATINGSHOW, GLManager.saveDataTableList[13]["saveValue"]);

            // Each costume row is read inside its own empty catch, so a missing or failing row is
            // skipped and the remaining rows are still copied.
            try { DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COIN, GLManager.costumeDataTableList[0]["saveValue"]); }
            catch { }

            try { DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COSTUMEPRICE, GLManager.costumeDataTableList[1]["saveValue"]); }
            catch { }

            try { DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.NORMAL, GLManager.costumeDataTableList[2]["saveValue"]); }
            catch { }
            try { DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.GERMANY, GLManager.costumeDataTableList[3]["saveValue"]); }
            catch { }
            try { DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.ITALY, GLManager.costumeDataTableList[4]["saveValue"]); }
            catch { }
            try { DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.BRAZIL, GLManager.costumeDataTableList[5]["saveValue"]); }
            catch { }
            try { DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.COTE, GLManager.costumeDataTableList[6]["saveValue"]); }
            catch { }
            try { DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.KOREA, GLManager.costumeDataTableList[7]["saveValue"]); }
            catch { }
            try { DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.ARGEN, GLManager.costumeDataTableList[8]["saveValue"]); }
            catch { }
            try { DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.DORT, GLManager.costumeDataTableList[9]["saveValue"]); }
            catch { }
            try { DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.INTER, GLManager.costumeDataTableList[10]["saveValue"]); }
            catch { }
            try { DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.HYUNDAI, GLManager.costumeDataTableList[11]["saveValue"]); }
            catch { }
            try { DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.MEXICO, GLManager.costumeDataTableList[12]["saveValue"]); }
            catch { }

            // Deletion comes last, so the old files are removed only after their values have been
            // copied; the costume file deletion is wrapped like the costume reads.
            DataIOManager.DeleteOldTSV("PDSaveData");
            DataIOManager.DeleteOldTSV("PDStageData");
            DataIOManager.DeleteOldTSV("PDTextData");
            DataIOManager.DeleteOldTSV("PDPatternData");
            try { DataIOManager.DeleteOldTSV("PDCostumeData"); }
            catch { }
        }
    }

    private void Update()
    {
        // Escape or K toggles the popup: one press opens it, the next press closes it.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.K))
        {
            if (isShowPopup == false) OpenExitPopup();
            else if (isShowPopup == true) CloseExitPopup();
        }
    }

    public void OpenExitPopup()
    {
        isShowPopup = true;
        exitPopupTextManager.titleText.text = DataIOUtil.GetTextData(E.TEXTDATA_TYPE.EXITPOPUPTITLE);
        exitPopupTextManager.contentText.text = DataIOUtil.GetTextData(E.TEXTDATA_TYPE.EXITPOPUPCONTENT);
        exitPopupTextManager.button1Text.text = DataIOUtil.GetTextData(E.TEXTDATA_TYPE.ANSWER1);
        exitPopupTextManager.button2Text.text = DataIOUtil.GetTextData(E.TEXTDATA_TYPE.ANSWER4);

        // A stored text may hold the two characters backslash and n, as in A\nB. Each such pair
        // becomes a real line break, so that text shows on two lines.
        if (exitPopupTextManager.titleText.text.Contains("\\n"))
        {
            exitPopupTextManager.titleText.text = exitPopupTextManager.titleText.text.Replace("\\n", "\n");
        }
        if (exitPopupTextManager.contentText.text.Contains("\\n"))
        {
            exitPopupTextManager.contentText.text = exitPopupTextManager.contentText.text.Replace("\\n", "\n");
        }
        if (exitPopupTextManager.button1Text.text.Contains("\\n"))
        {
            exitPopupTextManager.button1Text.text = exitPopupTextManager.button1Text.text.Replace("\\n", "\n");
        }
        if (exitPopupTextManager.button2Text.text.Contains("\\n"))
        {
            exitPopupTextManager.button2Text.text = exitPopupTextManager.button2Text.text.Replace("\\n", "\n");
        }

        // Texts are set before activation, so the popup first appears with the new strings.
        exitPopupTextManager.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears the flag as well, so the next Escape or K opens the popup again.
    /// </summary>
    public void CloseExitPopup()
    {
        isShowPopup = false;
        exitPopupTextManager.gameObject.SetActive(false);
    }

    IEnumerator Start()
    {
        // A three second pause comes first; the sound then plays only when the SOUNDONOFF value is
        // exactly "On".
        yield return new WaitForSeconds(3f);

        if (DataIOUtil.GetSaveDataByString(E.SAVEDATA_TYPE.SOUNDONOFF).Equals("On"))
            audioSource.Play();

        // Alpha rises by 0.05 every 0.05 seconds, about 20 steps or roughly one second, until it
        // reaches 1. The fade out below mirrors this after a one second hold, so the whole
        // sequence lasts a little over six seconds.
        while (logoColor.a < 1.0f)
        {
            logoColor.a += 0.05f;
            logoSprite.color = logoColor;
            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(1f);

        while (logoColor.a > 0f)
        {
            logoColor.a -= 0.05f;
            logoSprite.color = logoColor;
            yield return new WaitForSeconds(0.05f);
        }

        // The loading object is shown before the asynchronous load of the Game scene begins, so it
        // is visible during the load.
        loadingObj.SetActive(true);
        Application.LoadLevelAsync("Game");
    }

    /// <summary>
    /// Application.Quit has no effect inside the Unity editor.
    /// </summary>
    public void ExitGame()
    {
        Application.Quit();
    }
}
