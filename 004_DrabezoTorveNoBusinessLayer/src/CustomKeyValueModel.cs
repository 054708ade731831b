using System;
namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// class was added for holding the custom key and their value resides
    /// </summary>
    public class CustomKeyValueModel
    {
        /// <summary>
        /// Free-form key paired with an untyped Value.
        /// </summary>
        public string Key { get; set; }
        public Object Value { get; set; }
    }
}
