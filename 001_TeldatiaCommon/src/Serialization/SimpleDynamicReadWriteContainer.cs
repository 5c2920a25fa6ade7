/*
 * Wraps one object in the IDynamicReadWrite shape without any storage behind it. GetObject and
 * SetObject just return and replace the object. Loaded, Changed and Position are plain settable
 * values that start as false, false and 0. SetObject does not set Changed, so callers maintain the
 * flags themselves.
 */
namespace Teldatia.Common.Serialization
{
    /// <summary>
    /// Enables simple storage of a specific object.
    /// </summary>
    public class SimpleDynamicReadWriteContainer : IDynamicReadWrite
    {
        #region Fields
        protected bool _changed;
        protected bool _loaded;
        protected object _obj;
        protected long _position;
        #endregion
        #region Properties
        public bool Loaded
        {
            get { return _loaded; }
            set { _loaded = value; }
        }
        public bool Changed
        {
            get { return _changed; }
            set { _changed = value; }
        }
        public long Position
        {
            get { return _position; }
            set { _position = value; }
        }
        #endregion
        #region Methods
        public SimpleDynamicReadWriteContainer(object obj)
        {
            _changed = false;
            _loaded = false;
            _obj = obj;
            _position = 0;
        }
        public object GetObject()
        {
            return _obj;
        }
        public void SetObject(object obj)
        {
            _obj = obj;
        }
        #endregion
    }
}
