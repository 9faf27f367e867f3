/*
 * A serializable class that declares no fields or members.
 */
using System;

namespace RalroLix.Helpers
{
    [Serializable]
    public class OrgSettings
    {
    }
}
