using System;
using Newtonsoft.Json;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Base for data classes whose ToString is their JSON.
    /// </summary>
    [Serializable]
    public class ToStringSerializedJson
    {
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
