using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;

namespace Sollador.DataSpider.Framework.Util
{
    /// <summary>
    /// Tracks taken names and finds free ones by appending a counter between IndexStartStr and
    /// IndexEndStr. For example, a taken "Flow" becomes "Flow(1)".
    /// </summary>
    public class NamingManager
    {
        /// <summary>
        /// 인덱스의 기본 시작 문자열
        /// </summary>
        public const string DEFAULT_INDEX_START_STR = "(";

        /// <summary>
        /// 인덱스의 기본 끝 문자열
        /// </summary>
        public const string DEFAULT_INDEX_END_STR = ")";

        /// <summary>
        /// Lookups are linear and case-sensitive.
        /// </summary>
        private readonly IList<string> nameDB;

        public NamingManager(NamedObject[] objects)
            : this(ArrayUtil.Convert(objects, o => o.Name))
        {
        }

        public NamingManager(string[] names)
        {
            nameDB = new List<string>();
            IndexStartStr = DEFAULT_INDEX_START_STR;
            IndexEndStr = DEFAULT_INDEX_END_STR;
            Register(names);
        }

        /// <summary>
        /// 인덱스 시작 문자열
        /// </summary>
        public string IndexStartStr { get; set; }

        /// <summary>
        /// 인덱스 끝 문자열
        /// </summary>
        public string IndexEndStr { get; set; }

        /// <summary>
        /// 이름을 DB에 등록한다.  
        /// 여러 이름이 같으면 처음 등록한 것만 레코드 된다.
        /// </summary>
        public void Register(string[] names)
        {
            foreach (string name in names)
            {
                Register(name);
            }
        }

        public void Register(NamedObject[] objects)
        {
            foreach (NamedObject obj in objects)
            {
                Register(obj.Name);
            }
        }

        /// <summary>
        /// 이름을 DB에 등록한다. 이미 등록되어있는 이름이면 무시된다.
        /// </summary>
        public void Register(string name)
        {
            // Null and empty names are never registered, and duplicates are ignored.
            if (!string.IsNullOrEmpty(name) && !nameDB.Contains(name))
                nameDB.Add(name);
        }

        /// <summary>
        /// 주어진 이름으로 새롭게 이름 붙일 수 있는 이름을 얻어온다.<br />
        /// </summary>
        /// <param name="name">주어진 이름</param>
        /// <returns>$name(2) 형식 문자열. ExistName(name) == false 이면 $name 형식문자열</returns>
        public string NewName(string name)
        {
            // A free name is returned unchanged.
            if (!ExistName(name)) return name;
            short newIndex = 1;
            string newName = "";
            // A valid trailing index is stripped and counting restarts at 1, so a taken "Flow(3)"
            // may yield "Flow(1)". "Flow(0)" keeps its suffix and yields "Flow(0)(1)".
            if (HasIndex(name))
                newName = name.Substring(0, name.LastIndexOf(IndexStartStr));
            else
                newName = name;
            while (ExistName(name))
            {
                short tempIndex = (short)(newIndex + 1);
                // Past 32767 the short wraps negative. The current index is then frozen into the
                // base and counting restarts, giving for example "Flow(32767)(1)".
                if (tempIndex <= 0 || tempIndex > short.MaxValue)
                {
                    newName = newName + IndexStartStr + newIndex + IndexEndStr;
                    newIndex = 1;
                    tempIndex = 1;
                }
                name = newName + IndexStartStr + newIndex + IndexEndStr;
                newIndex = tempIndex;
            }
            return name;
        }

        /// <summary>
        /// name에 해당하는 이름이 이미 등록되어 있는지 여부를 확인한다.
        /// </summary>
        /// <param name="name">변경하려는 이름</param>
        /// <returns>기존에 있는 이름인 경우 true 그렇지 않은 경우 false</returns>
        public bool ExistName(string name)
        {
            return nameDB.Contains(name);
        }

        /// <summary>
        /// name에 인덱스가 부여되어 있는지 여부
        /// 예) $ x(1)은 true, $ x는 false
        /// </summary>
        private bool HasIndex(string name)
        {
            // The name must end with IndexEndStr, with the last IndexStartStr before it, and the
            // text between must parse as a positive short. So "x(1)" qualifies, but "x(0)", "x()"
            // and "x(40000)" do not.
            if (name.IndexOf(IndexStartStr) > -1 && name.IndexOf(IndexEndStr) > -1 &&
                name.LastIndexOf(IndexStartStr) < name.LastIndexOf(IndexEndStr) &&
                name.LastIndexOf(IndexEndStr) + IndexEndStr.Length == name.Length)
            {
                int start = name.LastIndexOf(IndexStartStr) + IndexStartStr.Length;
                int length = name.LastIndexOf(IndexEndStr) - start;
                string subName = name.Substring(start, length);
                try
                {
                    short index = short.Parse(subName);
                    if (index <= 0)
                        return false;
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }
    }
}
