using System;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    /// <summary>
    /// DataSource가 생성하여 PropertyGridEditor에 Binding하는 TreePropertyMapping의 클래스.
    /// PropertyEditor가 Binding하여 controlModel에서 fieldName이 일치하는
    /// Property의 Value를 가져온다.
    /// </summary>
    public class TreePropertyMapping : PropertyMapping
    {
        # region PropertyMapping 멤버
        private readonly string name;
        public string Name
        {
            get { return this.name; }
        }
        
        private string converter;
        public string Converter
        {
            get { return converter; }
            set { converter = value; }
        }

        public PropertyType Type
        {
            get { return PropertyType.Tree; }
        }

        /// <summary>
        /// Return the copy of this TreePropertyMapping.
        /// </summary>
        /// <returns></returns>
        public PropertyMapping Copy()
        {
            // The converter is copied along with the fields, so the copy turns values into text
            // the same way.
            return new TreePropertyMapping(name, fields.Select(field => field.Copy()).ToArray()){Converter = converter};
        }

        public Property CreateProperty(params IField[] fields)
        {
            TreeProperty property = new TreeProperty(name);
            // Each field becomes one direct child of the root, named after the field and holding
            // its expression. The order follows the argument array, and nesting is never used.
            Array.ForEach(fields, field => property.RootNode.AddChild(new TreeProperty.Node(field.Name, field.Expression)));
            return property;
        }
        #endregion

        private readonly IField[] fields;

        public TreePropertyMapping(string name, params IField[] fields)
        {
            this.name = name;
            this.fields = fields;
        }

        /// <summary>
        /// 생성자로 입력된 field들의 Copy를 반환한다.
        /// List<IField>를 returu타입으로 하면 PropertyGrid에서 ListOfStringEditor가 적용된다.
        /// </summary>
        /// <returns></returns>
        public IField[] CreateFields()
        {
            List<IField> copy = new List<IField>(); 
            Array.ForEach(fields, field => copy.Add(field.Copy()));
            return copy.ToArray();
        }

        /// <summary>
        /// Case- sensitive한 fields의 Names를 반환한다.
        /// </summary>
        public string[] FieldNames
        {
            get
            {
                List<string> fieldNames = new List<string>();
                Array.ForEach(fields, @field => fieldNames.Add(@field.Name));
                return fieldNames.ToArray();
            }
        }

        /// <summary>
        /// field에 해당하는 property의 값을 반환한다.
        /// PropertyGrid의 setter에 실행된다.
        /// </summary>
        /// <param name="field"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public string GetFieldValue(IField field, Property property)
        {
            // Only the direct children of the root are searched, by exact name, and the first
            // match wins. If no child matches, a bare InvalidOperationException is thrown.
            foreach (TreeProperty.Node node in ((TreeProperty)property).RootNode.Children)
            {
                if (field.Name.Equals(node.Name))
                {
                    return node.Value;
                }
            }
            throw new InvalidOperationException();
        }
    }
}
