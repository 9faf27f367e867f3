/*
 * Wraps one OrgSettings object in a serializable root class.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;
using Newtonsoft.Json;

namespace RalroLix.Helpers
{
    [Serializable]
    public class RootOrgSettings
    {
        public OrgSettings orgSettings;
    }
}
