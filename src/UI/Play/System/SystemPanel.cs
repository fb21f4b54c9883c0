/*
 * Static shortcuts that build a new panel on each call and show it at once; the confirm callbacks
 * default to null, which ConfirmPanel skips.
 */
using System;

namespace UI.Play.System
{
    public class SystemPanel
    {
        public static void ShowChargePanel()
        {
            new ChargePanel().Show();
        }

        public static void ShowTips(string tips)
        {
            new TipsPanel(tips).Show();
        }

        public static void ShowConfirm(string tips, Action confirmCallback = null, Action cancelCallback = null)
        {
            new ConfirmPanel(tips, confirmCallback, cancelCallback).Show();
        }
    }
}
