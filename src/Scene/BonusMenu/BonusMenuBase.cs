namespace Scene.BonusMenu
{
    using System;
    using System.Collections.Generic;
    using ForUniLua;
    using Haunted;
    using UnityEngine;

    /// <summary>
    /// Base of the bonus screens: the input, the button guide, the screen's slide, the system data
    /// (what is unlocked), and reading the screens' rows from the Lua database.
    /// </summary>
    public class BonusMenuBase : MonoBehaviour
    {
        private MoveUI _moveUI;
        private GuideButton _guideButton;

        /// <summary>Shown for a title or name that is still locked.</summary>
        public static string UnknownText
        {
            get { return "？？？"; }
        }

        /// <summary>The thumbnail sprite of a locked cast message.</summary>
        public static string UnknownImageInCastMessage
        {
            get { return "castmessage_thumbnail_none"; }
        }

        /// <summary>The input, with the keys and pads fed into it ahead of its update each frame.</summary>
        public VitaButtonInput VitaButtonInput
        {
            get { return global::VitaButtonInput.Instance(); }
        }

        /// <summary>The screen's own button guide, else the one in the scene.</summary>
        public GuideButton GuideButton
        {
            get
            {
                if (_guideButton == null)
                {
                    _guideButton = GetComponentInChildren<GuideButton>(true);
                    if (_guideButton == null)
                    {
                        _guideButton = FindObjectOfType<GuideButton>();
                    }
                }
                return _guideButton;
            }
        }

        public MoveUI MoveUI
        {
            get
            {
                if (_moveUI == null)
                {
                    _moveUI = GetComponent<MoveUI>();
                }
                return _moveUI;
            }
        }

        public SystemData SystemData
        {
            get { return Common.Instance().system_data; }
        }

        /// <summary>
        /// The rows of the Lua table at that path, each read into a T through its [LuaDataKey] properties. With
        /// asComponents each T is a component on a new (inactive) object under this screen, gone with it;
        /// otherwise a plain object.
        /// </summary>
        protected T[] DeserializeLuaData<T>(string luaTablePath, bool asComponents)
        {
            using (Table table = HauntedLua.Instance().GetTable(luaTablePath))
            {
                T[] data = new T[table.GetLength()];
                for (int i = 0; i < data.Length; i++)
                {
                    using (Table row = table.GetTable(i + 1))
                    {
                        data[i] = NewData<T>(luaTablePath + "[" + (i + 1) + "]", asComponents);
                        LuaDataKeyAttribute.Fill(data[i], row);
                    }
                }
                return data;
            }
        }

        /// <summary>
        /// The rows of the Lua table at that path as plain Ts, listed under their value in the column key, in the
        /// order the values first appear.
        /// </summary>
        protected Dictionary<string, List<T>> DeserializeLuaDataToDictionary<T>(string luaTablePath, string key)
        {
            var result = new Dictionary<string, List<T>>();
            using (Table table = HauntedLua.Instance().GetTable(luaTablePath))
            {
                int length = table.GetLength();
                for (int i = 0; i < length; i++)
                {
                    using (Table row = table.GetTable(i + 1))
                    {
                        T data = NewData<T>(null, false);
                        LuaDataKeyAttribute.Fill(data, row);
                        string value = row.GetString(key) ?? string.Empty;
                        if (!result.ContainsKey(value))
                        {
                            result.Add(value, new List<T>());
                        }
                        result[value].Add(data);
                    }
                }
            }
            return result;
        }

        private T NewData<T>(string name, bool asComponent)
        {
            if (!asComponent)
            {
                return (T)Activator.CreateInstance(typeof(T), true);
            }
            GameObject holder = new GameObject(name);
            holder.transform.SetParent(transform, false);
            holder.SetActive(false);
            return (T)(object)holder.AddComponent(typeof(T));
        }

        /// <summary>
        /// The full-size picture of that file, under parent at localPosition, in place of current (which goes,
        /// with its sprite collection). The picture is a sprite named after the file, in a sprite collection of
        /// its own, which the caller destroys when it is done with the picture.
        /// </summary>
        protected tk2dSprite GenerateImageFromResource(tk2dSprite current, string fileName, Transform parent, Vector3 localPosition)
        {
            if (current != null)
            {
                Destroy(current.Collection.gameObject);
                Destroy(current.gameObject);
            }
            GameObject image = new GameObject(fileName);
            image.transform.SetParent(parent, false);
            image.transform.localPosition = localPosition;
            image.AddComponent<MeshRenderer>();
            tk2dSprite sprite = image.AddComponent<tk2dSprite>();
            sprite.SetSprite(fileName);
            return sprite;
        }
    }
}
