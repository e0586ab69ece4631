/*
 * Generic request envelope that wraps a payload of type T, which must be a reference type with a
 * parameterless constructor, together with caller, token, time, version and signature fields.
 * Version, Terminal and AppFlag start with preset values.
 */
using System;

namespace RenraVex
{
    /// <summary>
    /// post传递参数
    /// </summary>
    public class DataRequest<T> where T : class, new()
    {
        public string Method { set; get; }
        public int UID { set; get; }
        public string Token { set; get; }
        public long ApTime { set; get; }
        public string ApVersion { set; get; }
        public int ApVersionCode { set; get; }
        public string Version { set; get; }="4.0";
        public string Sign { set; get; }
        public int Terminal { set; get; }=10;
        public int AppFlag { set; get; }=1;
        public T Params { set; get; }
    }
}
