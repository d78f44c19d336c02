/*
 * Disposable writer bound to a stream by Init, exposed as InnerStream, with Write taking a buffer
 * and count, and Close.
 */
using System;
using System.IO;

namespace LanveRel.InformationSharing.Serialization
{
    public interface IPDocBinaryWriter : IDisposable
    {
        #region Properties
        
        Stream InnerStream { get; }

        #endregion

        #region Methods

        void Init(Stream stream);
        
        void Write(byte[] buffer, int count);
        
        void Close();

        #endregion
    }
}
