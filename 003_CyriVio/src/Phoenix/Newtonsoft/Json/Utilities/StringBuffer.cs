/*
 * Collects characters in a growable array, with Position marking how many are valid; callers can
 * read that array and reset Position directly.
 */
using System;

namespace Phoenix.Newtonsoft.Json.Utilities
{
    internal class StringBuffer
    {
        private static readonly char[] _emptyBuffer = new char[0];

        private char[] _buffer;
        private int _position;

        public int Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public StringBuffer()
        {
            _buffer = _emptyBuffer;
        }

        public StringBuffer(int initalSize)
        {
            _buffer = new char[initalSize];
        }

        public void Append(char value)
        {
            
            if (_position == _buffer.Length)
                EnsureSize(1);
            
            _buffer[_position++] = value;
        }
        
        public void Clear()
        {
            // Drops the array instead of zeroing it, so the next Append allocates again at size 2.
            _buffer = _emptyBuffer;
            _position = 0;
        }

        private void EnsureSize(int appendLength)
        {
            
            // Sizes past the needed length: starting empty, appends grow the array to 2, then 6,
            // then 14 characters.
            char[] newBuffer = new char[(_position + appendLength)*2];

            Array.Copy(_buffer, newBuffer, _position);
            
            _buffer = newBuffer;
        }
        public override string ToString()
        {
            return ToString(0, _position);
        }
        
        public string ToString(int start, int length)
        {
            return new string(_buffer, start, length);
        }
        
        public char[] GetInternalBuffer()
        {
            // Returns the live array, which growth replaces, so a reference held across a resize
            // goes stale.
            return _buffer;
        }	

        
    }
}
