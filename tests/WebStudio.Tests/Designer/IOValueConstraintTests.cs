/*
 * Checks how IOValueConstraint takes its IoType from the server's constraint class name, and that
 * equality between constraints covers the key, the type and the schema together.
 */
using System;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Models.IO;
using Xunit;

namespace WebStudio.Tests.Designer
{
    public class IOValueConstraintTests
    {
        [Fact]
        public void TheServersConstraintClassesGiveTheValueTypesOfAComponentsInputsAndOutputs()
        {
            const string prefix = "com.sollador.ds.common.spi.constraint.";
            // The type is read from the class name after the prefix, and the Input or Output
            // suffix does not change it: IntegerOutput gives Integer and XMLInput gives Xml.
            Assert.Equal(IoType.Integer, new IOValueConstraint("n", prefix + "IntegerOutput").IOType);
            Assert.Equal(IoType.String, new IOValueConstraint("s", prefix + "StringInput").IOType);
            Assert.Equal(IoType.Boolean, new IOValueConstraint("b", prefix + "BooleanOutput").IOType);
            Assert.Equal(IoType.Xml, new IOValueConstraint("main_data", prefix + "XMLInput").IOType);
            // Not every IoType has a class name that is accepted: DateInput throws
            // FormatException.
            Assert.Throws<FormatException>(() => new IOValueConstraint("d", prefix + "DateInput"));
        }

        [Fact]
        public void ConstraintsAreEqualOnlyWithTheSameKeyTypeAndSchema()
        {
            var xml = new IOValueConstraint("main_data", IoType.Xml) { Schema = "<schema/>" };
            // The copy compares equal to the original and has the same hash until its schema is
            // cleared.
            var copy = xml.Copy();

            Assert.Equal(xml, copy);
            Assert.Equal(xml.GetHashCode(), copy.GetHashCode());
            copy.Schema = null;
            Assert.NotEqual(xml, copy);
            // A constraint given only a key does not equal one typed Xml with the same key.
            Assert.NotEqual(new IOValueConstraint("main_data", IoType.Xml), new IOValueConstraint("main_data"));
        }
    }
}
