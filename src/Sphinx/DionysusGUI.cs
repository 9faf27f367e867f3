/*
 * A helper group that adds nothing to HelperGUI's behaviour.
 */
using UnityEngine;
using Zenject;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    public class DionysusGUI : HelperGUI
    {
    }
}
