/*
 * Calls SharpZipLib's FastZip through reflection, so the library can be an assembly loaded at run
 * time rather than a compile-time reference. The constructor resolves the type and the ExtractZip
 * overload once, the FastZip instance is created lazily on first extraction, and any failure
 * inside ExtractZip comes back as false.
 */
using System;
using System.IO;
using System.Reflection;

namespace SynoVan.MozNet
{
	/// <summary>
	/// #SharpZipLib reflection wrapper class (Internal access)
	/// </summary>
    class SharpZipWrapper : IDisposable
    {
        /// <summary>
        /// Created on first use with FastZip's parameterless constructor, then reused.
        /// </summary>
        object _instance { get { return _inst == null ? _inst = Activator.CreateInstance(_Type) : _inst; } }
        object _inst = null;

        Assembly asm = null;
        Type _Type = null;

        MethodInfo _mExtractZipStream = null;
        
        bool disposed = false;

        internal SharpZipWrapper(Assembly _asm)
        {
            // With a null assembly the fields stay null, and ExtractZipStream then returns false
            // through its catch.
            if (_asm != null)
            {
                asm = _asm;
                _Type = asm.GetType("ICSharpCode.SharpZipLib.Zip.FastZip");

                if (_Type != null)
                {
                    _mExtractZipStream = _Type.GetMethod("ExtractZip", new Type[] { typeof(Stream), typeof(string), typeof(bool) });
                    if (_mExtractZipStream == null) throw new Exception("Failed to get 'ExtractZip' method");
                }
                else throw new Exception("Failed to initialize #ZipLib -> .. -> FastZip");
            }
        }
        // Extract an archived zip stream to a directory
        internal bool ExtractZipStream(Stream zipStream, string dest)
        {
            if ((zipStream == null) || string.IsNullOrEmpty(dest)) return false;
            try
            {
                _mExtractZipStream.Invoke(_instance, new object[] { zipStream, dest, true });
            }
            catch { return false; }

            return true;
        }
        public void Dispose()
        {
            // After Dispose, ExtractZipStream returns false; repeat calls do nothing.
            if (!disposed)
            {
                _inst = null; asm = null; _mExtractZipStream = null;
                disposed = true;
            }
        }
    }
}
