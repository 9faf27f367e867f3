/*
 * Serializable container grouping the helper-side Settings objects; GameInstaller binds each field
 * individually via FromInstance, so every consumer gets the same object.
 */
using System;
using RalroLix.Helpers;
using UnityEngine;
using Zenject;

namespace RalroLix.Sphinx
{
    [Serializable]
    public class HelpersSettings
    {
        public TimerSettings timerSettings;
        public SoundSettings soundSettings;
        public DataManager.Settings dataSettings;
        public GameInfo.Settings gameInfoSettings;
        public MenuManager.Settings menuSettings;
        public UISelectorInstaller.Settings uISelectorSettings;
        public FxManager.Settings fxManagerSettings;
        public PopUpManager.Settings popupManagerSettings;
        public PlayerGUI.Settings playerGUISettings;

        public HelpersSettings()
        {
            
        }
    }
}
