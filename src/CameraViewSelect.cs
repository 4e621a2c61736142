/*
 * A camera view selection form with two toggles and a set of preview textures. On open it loads
 * one preview bundle per texture, selects the second toggle and fills six labels from language
 * ids. On close it unloads the same bundles. The close button turns the first toggle's state into
 * a MainView view lock and copies the game's 3D camera flag into its custom setting before
 * closing.
 */
using UnityEngine;
using ZalleVik;

public class CameraViewSelect : Form
{
    public UIToggle[] pictureQuality;
    public UILabel[] lbl_lbs;
    public UITexture[] texts;

    /// <summary>
    /// Texture names start at this offset: element i of texts loads Texture/preview{4+i}, so index
    /// 0 gets preview4 and index 1 gets preview5.
    /// </summary>
    int previewOffset = 4;
    protected override void OnOpen()
    {
        base.OnOpen();

        for (int i = 0; i < texts.Length; i++)
        {
            string path = string.Format("Texture/preview{0}", previewOffset + i);
            LoadFinishedUITexture formTexture = new LoadFinishedUITexture();
            formTexture._holder = gameObject;
            formTexture._uiTexture = texts[i];
            formTexture._callBack = null;
            ResourceManager.Instance.LoadObjectBundle(path, formTexture);
        }

        // The second toggle is selected on every open, whatever was chosen the last time the form
        // was shown.
        pictureQuality[1].value = true;

        // lbl_lbs needs at least six entries, or these assignments throw an index error.
        lbl_lbs[0].text = DataManager.GetStringLangById(98335228);
        lbl_lbs[1].text = DataManager.GetStringLangById(98335229);
        lbl_lbs[2].text = DataManager.GetStringLangById(98335230);
        lbl_lbs[3].text = DataManager.GetStringLangById(98335231);
        lbl_lbs[4].text = DataManager.GetStringLangById(98335232);
        lbl_lbs[5].text = DataManager.GetStringLangById(30000250);
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_CAMERA_SELECT;
    }

    public override bool ReOpen()
    {
        return true;
    }

    void SetQualityToggle(int num)
    {
        pictureQuality[num].value = true;
    }


    protected override void OnClose()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            // The same paths as in OnOpen are rebuilt, so each bundle that was loaded is released,
            // and each texture is cleared before the base close runs.
            string path = string.Format("Texture/preview{0}", previewOffset + i);
            ResourceManager.Instance.UnLoadObjectBundle(path,true);
            texts[i].mainTexture = null;
        }

        base.OnClose();
    }

    protected override void OnReset()
    {
        base.OnReset();

    }

    void OnClickChangePictureQuality1()
    {
        SetQualityToggle(0);
    }

    void OnClickChangePictureQuality2()
    {
        SetQualityToggle(1);
    }

    void OnClickClose()
    {
        if (MainView.Instance != null)
        {
            //  记录2D或3D切换状态
            if (pictureQuality[0].value)
            {
                MainView.Instance.LockView(false);
            }
            else
            {
                MainView.Instance.LockView(true);
            }

            AppGame.Instance.CustomIs3DCamera = AppGame.Instance.Is3DCamera;

        }

        SafeClose();
    }

}
