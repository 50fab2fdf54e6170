using UnityEngine;
using System;
using System.IO;
using UniLua;
using UniLua.IO;

namespace UniLua
{
    class UnityStreamingAssetsLoader : UniLua.LuaFileLoaderInterface
    {
#if UNITY_EDITOR
        const string WWW_PREFIX = "file://";
#else
        const string WWW_PREFIX = "";
#endif
        const bool LOCALSAVELUA = false;
        public UnityStreamingAssetsLoader()
        {
        }

        #region nothing
        public Stream Load(string file_path)
        {
            WWW www;
                www = new WWW(WWW_PREFIX + UnityEngine.Application.streamingAssetsPath + "/" + file_path);
                while(!www.isDone)
                {
                    System.Threading.Thread.Sleep(1);
                }

            if (!string.IsNullOrEmpty(www.error)) { www.Dispose(); return null; }
            byte[] bytes = www.bytes;
            www.Dispose();
            MemoryStream ms = new MemoryStream(bytes);

            return ms;
        }

        public bool Readable(string file_path)
        {
                return File.Exists(UnityEngine.Application.streamingAssetsPath + "/" + file_path);
        }
        #endregion
    }
    class UnityResourcesLoader : UniLua.LuaFileLoaderInterface
    {
        public UnityResourcesLoader()
        {
        }

        public Stream Load(string file_path)
        {
            TextAsset ta  = (TextAsset)UnityEngine.Resources.Load(file_path);
            if (ta == null)
            {
                return null;
            }

            MemoryStream ms = new MemoryStream();
            ms.Write(ta.bytes, 0, ta.bytes.Length);

            UnityEngine.Resources.UnloadAsset(ta);

            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        public bool Readable(string file_path)
        {
            TextAsset ta  = (TextAsset)UnityEngine.Resources.Load(file_path);
            if (ta == null)
            {
                return false;
            }
            UnityEngine.Resources.UnloadAsset(ta);
            return true;
        }
    }

    class StandardLoader : UniLua.LuaFileLoaderInterface
    {
        public StandardLoader()
        {
        }

        public Stream Load(string file_path)
        {
            Stream stream = null;
            try
            {
                stream = File.Open(file_path,
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.ReadWrite);
            }
            catch (Exception)
            {
                return null;
            }

            return stream;
        }

        public bool Readable(string file_path)
        {
            try
            {
                using (File.Open(file_path,
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.ReadWrite))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
