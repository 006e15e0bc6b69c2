/*
 * Backs the selection of catch targets for a CatchModel. The constructor builds a two-column table
 * with one row per child component of the model's Try, holding a checked flag and the child's
 * name. A row starts checked when its name appears in the model's Target list. An information
 * field carries the help text. Fields hands both fields to the form, and CatchTarget reads the
 * table back as the names of the checked rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptComponent
{
    public class DefaultConfigViewModel : INotifyPropertyChanged
    {
        private readonly CatchModel model;
        private readonly ConfigElementField catchTargetField;
        private readonly ConfigElementField informationField;

        public ConfigElementField[] Fields
        {
            get
            {
                // A new array is built on each read, with the table field first and the
                // information field second.
                return new[] { catchTargetField, informationField };
            }
        }

        public string[] CatchTarget
        {
            get
            {
                // Column 0 holds the "true"/"false" flag and column 1 the child name.
                // Boolean.Parse throws on any other text in column 0. For example, with children
                // A, B and C and Target {B}, the rows start as false/A, true/B, false/C. If C is
                // then checked, the result is [B, C].
                var targets = ((TableProperty)catchTargetField.Property).Values;
                List<string> names = new List<string>();
                foreach (var row in targets)
                {
                    if (Boolean.Parse(row[0]))
                    {
                        names.Add(row[1]);
                    }
                }
                return names.ToArray();
            }
        }

        /// <summary>
        /// プロパティ変更イベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate
        {
        };

        public DefaultConfigViewModel( CatchModel model )
        {
            this.model = model;

            var defaultCatchTarget = model.Target;
            var itemCheckedFieldConstraints = FieldConstraintUtil.CreateCheckBox( "checked", "defualt", "" );
            var itemLabelFieldConstraints = FieldConstraintUtil.CreateFillin( "label", "default", "" );
            var catchTargetFieldConstraints = FieldConstraintUtil.CreateTable( "catchTarget", "default", ScriptStrings.CatchCheckTarget, new[] { itemCheckedFieldConstraints, itemLabelFieldConstraints } );
            var catchTargetProperty = new TableProperty( "catchTarget", new[] { "checked", "label" } );
            // Row order follows ChildComponentNames. Names are matched with ordinal string
            // equality, and any Target name that is not a child gets no row, so it drops out of
            // CatchTarget.
            foreach ( var childName in model.Try.ChildComponentNames )
            {
                string check = "false";
                foreach ( var catchName in defaultCatchTarget )
                {
                    if ( childName == catchName )
                    {
                        check = "true";
                        break;
                    }
                }
                catchTargetProperty.AddRow( new[] { check, childName } );
            }
            catchTargetField = new ConfigElementField( catchTargetFieldConstraints, catchTargetProperty );
            // 説明文
            var informationFieldConstraint = FieldConstraintUtil.CreateInformation( "information", "default", "", ScriptStrings.CatchCheckTargetHelpTitle, ScriptStrings.CatchCheckTargetHelpDescription );
            // The value is empty because this field only shows the help title and description set
            // on its constraint.
            var informationProperty = new SimpleProperty( "information", "" );
            informationField = new ConfigElementField( informationFieldConstraint, informationProperty );
        }
    }
}
