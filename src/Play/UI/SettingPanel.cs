/*
 * Dialog for toggling background music and sound. Each button flips the persisted flag in
 * LocalStore, passes the new value to AudioManager, and then refreshes the paired Open/Close icons
 * so that one icon of each pair is visible.
 */
using UnityEngine;
using Audio;
using Common.UI;
using UI;

namespace Play.UI
{
    public class SettingPanel : UIBase
    {
        private GameObject mBgMusicOn;

        private GameObject mBgMusicOff;

        private GameObject mSoundOn;

        private GameObject mSoundOff;

        public SettingPanel()
            : base("ui/settingpanel")
        {
        }

        protected override void Init()
        {
            base.Init();
            mBgMusicOn = ResTransform.Find("Container/BtnBgMusic/Open").gameObject;
            mBgMusicOff = ResTransform.Find("Container/BtnBgMusic/Close").gameObject;
            mSoundOn = ResTransform.Find("Container/BtnSound/Open").gameObject;
            mSoundOff = ResTransform.Find("Container/BtnSound/Close").gameObject;
            // Runs before the listeners are attached so the icons reflect the stored settings when
            // the dialog first appears; it needs the four objects found just above.
            Update();
            ButtonClickTrigger.Get(ResTransform.Find("Container/BtnClose")).AddClickListener(OnClickClose);
            ButtonClickTrigger.Get(ResTransform.Find("Container/BtnBgMusic")).AddClickListener(OnClickMusic);
            ButtonClickTrigger.Get(ResTransform.Find("Container/BtnSound")).AddClickListener(OnClickSound);
        }

        private void OnClickClose()
        {
            Close();
        }

        private void OnClickMusic()
        {
            // The stored value is read back after writing, so AudioManager and the icons both use
            // whatever LocalStore now holds.
            LocalStore.BgMusicEnable = !LocalStore.BgMusicEnable;
            AudioManager.Instance.SetBackgroundMusicEnable(LocalStore.BgMusicEnable);
            Update();
        }

        private void OnClickSound()
        {
            LocalStore.SoundEnable = !LocalStore.SoundEnable;
            AudioManager.Instance.SetSoundEnable(LocalStore.SoundEnable);
            Update();
        }

        private void Update()
        {
            // Each pair is driven by the same flag with opposite values, so Open and Close are
            // never active together.
            mBgMusicOff.SetActive(!LocalStore.BgMusicEnable);
            mBgMusicOn.SetActive(LocalStore.BgMusicEnable);
            mSoundOff.SetActive(!LocalStore.SoundEnable);
            mSoundOn.SetActive(LocalStore.SoundEnable);
        }

        public void Show()
        {
            UIManager.Instance.AddUI(this, UILayer.Dialog);
        }

        public void Close()
        {
            UIManager.Instance.RemoveUI(this);
        }
    }
}
