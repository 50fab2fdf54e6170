/*
 * Resolves a Lua script path by asking registered loaders in turn and wrapping the first stream
 * found in a FileLoadInfo. The static constructor registers the StreamingAssets, Resources and
 * plain file loaders, in that order. Loaders added later are tried after these.
 */
using System.Collections.Generic;
using UnityEngine;
using UniLua.IO;

namespace UniLua
{
    class LuaFile
    {
        /// <summary>
        /// List order is lookup priority, shared by OpenFile and Readable.
        /// </summary>
        static List<LuaFileLoaderInterface> lua_file_loader_list_;

        static LuaFile()
        {
            lua_file_loader_list_ = new List<LuaFileLoaderInterface>();
            AddLuaFileLoader(new UnityStreamingAssetsLoader());
            AddLuaFileLoader(new UnityResourcesLoader());
            AddLuaFileLoader(new StandardLoader());
        }

        public static void AddLuaFileLoader(LuaFileLoaderInterface loader)
        {
            lua_file_loader_list_.Add(loader);
        }

        public static FileLoadInfo OpenFile(string file_path)
        {
            for (int i = 0; i < lua_file_loader_list_.Count; ++i)
            {
                // A null stream means this loader lacks the file, so the next one is tried. An
                // earlier loader shadows later ones for the same path.
                var stream = lua_file_loader_list_[i].Load(file_path);
                if (stream != null)
                {
                    return new FileLoadInfo(stream);
                }
            }
            // Returned when no loader yields a stream.
            return null;
        }

        public static bool Readable(string file_path)
        {
            for (int i = 0; i < lua_file_loader_list_.Count; ++i)
            {
                var canread = lua_file_loader_list_[i].Readable(file_path);
                if (canread)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
