/*
 * Attaches a Type, a number and a text to individual enum members and reads them back by
 * reflection from an enum value. Each getter finds the member's field by name, takes the first
 * PresetAttribute on it and returns one of its three values. When the member has no attribute, the
 * getters fall back to null, 0 or an empty string.
 */
using System;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    /// <summary>
    /// Enumに関連付けをするためのAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    internal class PresetAttribute : Attribute
    {
        private Type _type;
        private long _num;
        private string _text = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PresetAttribute(Type in_type, long in_num = 1, string in_text = "")
        {
            // in_num defaults to 1, so a member marked with only a Type reports 1 from GetNum,
            // while an unmarked member reports 0.
            _type = in_type;
            _num = in_num;
            _text = in_text;
        }

        /// <summary>
        /// プロパティの属性を取得する．
        /// </summary>
        /// <param name="in_e">値を取得したいEnumクラス</param>
        /// <returns>属性を返す</returns>
        public static Type GetType(Enum in_e)
        {
            PresetAttribute[] fields = GetFields(in_e);
            if(0 >= fields.Length)
            {
                return null;
            }

            return fields[0]._type;
        }

        /// <summary>
        /// プロパティの属性を取得する．
        /// </summary>
        /// <param name="in_e">値を取得したいEnumクラス</param>
        /// <returns>属性を返す</returns>
        public static long GetNum(Enum in_e)
        {
            PresetAttribute[] fields = GetFields(in_e);
            if(0 >= fields.Length)
            {
                return 0;
            }

            return fields[0]._num;
        }

        /// <summary>
        /// プロパティの属性を取得する．
        /// </summary>
        /// <param name="in_e">値を取得したいEnumクラス</param>
        /// <returns>属性を返す</returns>
        public static string GetText(Enum in_e)
        {
            PresetAttribute[] fields = GetFields(in_e);
            if(0 >= fields.Length)
            {
                return string.Empty;
            }

            return fields[0]._text;
        }

        private static PresetAttribute[] GetFields(Enum in_e)
        {
            Type type = in_e.GetType();
            // A value that matches no named member, such as a combination of flags, gives a null
            // name. Type.GetField then throws ArgumentNullException, which the getters pass on to
            // their caller.
            string Name = Enum.GetName(type, in_e);
            return (PresetAttribute[])type.GetField(Name).GetCustomAttributes(typeof(PresetAttribute), false);
        }
    }
}
