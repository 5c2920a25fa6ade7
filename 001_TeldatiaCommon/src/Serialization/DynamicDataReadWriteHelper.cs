/*
 * Holds a byte array that is stored in an IStreamDAL at a position, and loads it lazily. GetObject
 * and Data load it through DeSerialize on first access. SetObject marks the buffer loaded and
 * changed. Serialize writes only when both flags are set and keeps the position the DAL returns.
 * Assigning Position drops the buffer and clears both flags, so the next read comes from the new
 * position.
 */
using System;

namespace Teldatia.Common.Serialization
{
    public class DynamicDataReadWriteHelper : IDynamicReadWrite
    {
        #region Fields
        protected bool _changed;
        protected bool _loaded;
        protected long _position;
        protected IStreamDAL _streamDAL;
        protected string _satzArt;
        protected string _relink;

        protected byte[] _data;
        protected long _numFolgeSaetze;
        #endregion
        #region Properties
        public bool Changed
        {
            get { return _changed; }
        }
        public bool Loaded
        {
            get { return _loaded; }
        }
        /// <summary>
        /// At position 0 nothing is read and Loaded stays false. A helper built without data, or
        /// moved by Position, then returns null here and tries again on every call.
        /// </summary>
        public object GetObject()
        {
            if (_loaded == false)
            {
                DeSerialize();
            }
            return _data;
        }
        public void SetObject(object obj)
        {
            if (obj != null)
            {
                if (!(obj is System.Array))
                {
                    throw new ArgumentException("Das übergebene Objekt ist kein Array");
                }
                _data = (byte[])obj;
            }
            else
            {
                _data = null;
            }
            _changed = true;
            _loaded = true;
        }
        public long Position
        {
            get { return _position; }
            set
            {
                _position = value;
                _data = null;
                _loaded = false;
                _changed = false;
            }
        }
        public byte[] Data
        {
            get { return (byte[])GetObject(); }
            set { SetObject(value); }
        }
        public string Relink
        {
            get { return _relink; }
            set { _relink = value; }
        }
        /// <summary>
        /// Only DeSerialize sets this count, from ReadStream's result. A helper constructed with
        /// data therefore reports 0, and the getter throws until something is loaded.
        /// </summary>
        public long NumFolgeSaetze
        {
            get
            {
                if (!_loaded)
                {
                    throw new System.ApplicationException("Die Daten wurden noch nicht geladen");
                }
                return _numFolgeSaetze;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// The chained constructor sets Loaded to true, so it is reset here to send the first
        /// GetObject to the DAL.
        /// </summary>
        public DynamicDataReadWriteHelper(IStreamDAL streamDAL, long position, string satzArt, string relink)
            : this(streamDAL, position, (byte[])null, satzArt, relink)
        {
            _loaded = false;
        }
        public DynamicDataReadWriteHelper(IStreamDAL streamDAL, long position, byte[] data,
            string satzArt, string relink)
        {
            _changed = false;
            _data = data;
            _loaded = true;
            _position = position;
            _satzArt = satzArt;
            _relink = relink;
            _streamDAL = streamDAL;
        }
        public void Serialize()
        {
            if (_changed == true && _loaded == true)
            {
                if (_data != null && _data.Length > 0)
                {
                    // WriteStream receives the current position, and its return value replaces the
                    // stored position.
                    _position = _streamDAL.WriteStream(_position,
                                                    _data,
                                                    _satzArt,
                                                    _relink);
                }
                else
                {
                    // A null or empty buffer is not written. Position 0 marks "nothing stored",
                    // which DeSerialize then skips.
                    _position = 0;
                }
                _changed = false;
            }
        }
        protected void DeSerialize()
        {
            if (_loaded == false && _position > 0)
            {
                _numFolgeSaetze = _streamDAL.ReadStream(_position,
                                                        _satzArt,
                                                        _relink,
                                                        out _data);
                _loaded = true;
            }
        }
        #endregion
    }
}
