/*
 * Keeps a string that lives in an IStreamDAL at a position and fetches it only when first read.
 * Text, GetObject and the implicit string conversion all go through DeSerialize. SetObject marks
 * the text loaded and changed, and Serialize calls WriteText only when both flags are set.
 * Assigning Position resets the text to empty and clears both flags, so the next read loads from
 * the new position.
 */
using System;
using System.Text;

namespace Teldatia.Common.Serialization
{
    /// <summary>
    /// Implements all functionality needed to dynamically read and write a string contained in a stream.
    /// </summary>
    public class DynamicStringReadWriteHelper : IDynamicReadWrite
    {
        #region Fields
        protected bool _changed;
        protected bool _loaded;
        protected string _text;
        protected long _position;
        protected IStreamDAL _streamDAL;
        protected Encoding _encoding;
        protected string _satzArt;
        protected string _relink;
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
        public object GetObject()
        {
            if (_loaded == false)
            {
                DeSerialize();
            }
            return _text;
        }
        public void SetObject(object obj)
        {
            // The type must be exactly string. Null is not accepted, because GetType cannot be
            // called on it.
            if (obj.GetType() != typeof(string))
            {
                throw new ArgumentException("Das übergebene Objekt ist kein String");
            }
            _text = (string)obj;
            _changed = true;
            _loaded = true;
        }
        public long Position
        {
            get { return _position; }
            set
            {
                _position = value;
                _text = "";
                _loaded = false;
                _changed = false;
            }
        }
        public string Text
        {
            get { return (string)GetObject(); }
            set { SetObject(value); }
        }
        public string Relink
        {
            get { return _relink; }
            set { _relink = value; }
        }
        #endregion
        #region Methods
        /// <summary>
        /// The chained constructor marks the text loaded, so Loaded is cleared here to defer the
        /// read to the DAL.
        /// </summary>
        public DynamicStringReadWriteHelper(IStreamDAL streamDAL, long position,
            string satzArt, string relink)
            : this(streamDAL, position, "", satzArt, relink)
        {
            _loaded = false;
        }
        public DynamicStringReadWriteHelper(IStreamDAL streamDAL, long position, string text,
            string satzArt, string relink)
            : this(streamDAL, position, text, satzArt, relink, Encoding.Unicode)
        {
        }
        /// <summary>
        /// Same as the constructor above but with a chosen encoding; Loaded is cleared after the
        /// chain for the same reason.
        /// </summary>
        public DynamicStringReadWriteHelper(IStreamDAL streamDAL, long position,
            string satzArt, string relink, Encoding enc)
            : this(streamDAL, position, "", satzArt, relink, enc)
        {
            _loaded = false;
        }
        public DynamicStringReadWriteHelper(IStreamDAL streamDAL, long position, string text,
            string satzArt, string relink, Encoding enc)
        {
            _changed = false;
            _text = text;
            _loaded = true;
            _position = position;
            _encoding = enc;
            _satzArt = satzArt;
            _relink = relink;
            _streamDAL = streamDAL;
        }
        public void Serialize()
        {
            if (_changed == true && _loaded == true)
            {
                // Empty text is not written. Position 0 marks "nothing stored", which DeSerialize
                // skips.
                if (_text.Length > 0)
                {
                    // WriteText receives the current position, and its return value replaces the
                    // stored position.
                    _position = _streamDAL.WriteText(_position,
                                                    _text,
                                                    _satzArt,
                                                    _relink);
                }
                else
                {
                    _position = 0;
                }
                _changed = false;
            }
        }
        protected void DeSerialize()
        {
            // Position 0 means nothing is stored, so _loaded stays false and the text given to the
            // constructor, or the empty text after a move, is returned.
            if (_loaded == false && _position > 0)
            {
                _text = _streamDAL.ReadText(_position, _satzArt, _relink);
                _loaded = true;
            }
        }
        #endregion
        #region Conversion
        /// <summary>
        /// The conversion reads Text, so it can trigger the lazy DAL read.
        /// </summary>
        static public implicit operator string(DynamicStringReadWriteHelper dsrwh)
        {
            return dsrwh.Text;
        }
        #endregion
    }
}
