/*
 * Tests the global resource and global schema services against the StudioServer test host, plus
 * the resource-config serializer on its own. A resource config splits its properties into ordinary
 * ones and pool settings carried under the __pool_*__ names. Saving and loading must keep table
 * and tree properties, characters that need escaping and the pool values, with defaults filling
 * whatever a saved config leaves out. Global schemas are checked by the attributes written into
 * the upsert and update commands, and by reading a set answer back into a GlobalSchema.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Services;
using Xunit;

namespace WebStudio.Tests.Models
{
    [Collection("StudioServer")]
    public class GlobalConfigTests : IDisposable
    {
        private readonly StudioServer server = new StudioServer();

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void GlobalResourceConfigIsSavedAndLoadedBack()
        {
            IGlobalResourceService resources = server.Login().GetService<IGlobalResourceService>();
            // A table named headers with columns key and value.
            var table = new TableProperty("headers", "key", "value");
            table.AddRow(new[] { "user", "scott" });
            // An empty cell is kept as a row value.
            table.AddRow(new[] { "role", "" });
            var tree = new TreeProperty("options");
            tree.RootNode.AddChild("cache", "on");
            // size is nested under cache, so the tree has two levels.
            tree.RootNode.Children[0].AddChild("size", "64");
            tree.RootNode.AddChild("trace", "off");
            var config = new GlobalResourceConfig { Name = "orders db", Type = "rdb", ModuleName = "oracle", ResourceName = "connection" };
            // SetProperties takes the pool names out of the list, leaving url, the table and the
            // tree, as the count of 3 below checks.
            config.SetProperties(new Property[]
            {
                new SimpleProperty("url", "jdbc:x://host/<db>&a=b"), table, tree,
                new SimpleProperty("__pool_enabled__", "true"),
                new SimpleProperty("__pool_maxCapacity__", "8"),
                new SimpleProperty("__pool_lifetime__", "60000")
            });
            Assert.False(config.PoolDisabled);
            Assert.Equal(3, config.Properties.Length);

            // OriginalName matches Name, so this is a plain save with no rename.
            StudioServer.Await(done => resources.SaveResourceConfig(new ResourceUpdateArgs { Config = config, OriginalName = "orders db" }, done));
            var loaded = new GlobalResourceConfig { Name = "orders db", Type = "rdb" };
            // LoadResourceConfig fills the instance it is given and returns that same instance.
            Assert.Same(loaded, StudioServer.Await<GlobalResourceConfig>(done => resources.LoadResourceConfig(loaded, done)));

            Assert.Equal("oracle", loaded.ModuleName);
            Assert.Equal("connection", loaded.ResourceName);
            Assert.False(loaded.PoolDisabled);
            Assert.Equal(8, loaded.MaxCapacity);
            Assert.Equal(60000L, loaded.Lifetime);
            // No timeout was saved, so the default of 30000 comes back.
            Assert.Equal(30000L, loaded.Timeout);
            // The properties are sorted by name so the check does not rest on the load order.
            Property[] back = loaded.Properties.OrderBy(p => p.Name).ToArray();
            Assert.Equal(new[] { "headers", "options", "url" }, back.Select(p => p.Name));
            // The table and tree are compared by contents after the round trip.
            Assert.Equal(table, back[0]);
            Assert.Equal(tree, back[1]);
            Assert.Equal("jdbc:x://host/<db>&a=b", ((SimpleProperty)back[2]).Value);
            // Handing the properties back in gives the same pool settings: enabled is the inverse of disabled.
            Assert.Equal("True", loaded.GetProperties().OfType<SimpleProperty>().Single(p => p.Name == "__pool_enabled__").Value);

            // A rename saves under the old name and names the new one.
            config.Name = "orders";
            StudioServer.Await(done => resources.SaveResourceConfig(new ResourceUpdateArgs { Config = config, OriginalName = "orders db" }, done));
            // The saved resource is addressed by the old name and type, with the new name in a
            // renameTo parameter.
            Assert.NotNull(server.Resource("globalResourceManager/config/orders db/rdb;renameTo=orders"));
        }

        [Fact]
        public void ResourceConfigPartsLeftOutKeepTheirDefaultsAndUnknownKindsAreRefused()
        {
            var config = new GlobalResourceConfig();
            // The memento has no pool keys, and its table is stored as flat keys of the form
            // name::part.
            GlobalResourceConfigSerializer.Deserialize(config,
                "<memento><moduleName>m</moduleName><resourceName>r</resourceName><resourceProperties>" +
                "<property key='cols::type'>table</property><property key='cols::columns'>a::b</property>" +
                "<property key='cols::rows'>1</property><property key='cols::row::0::column::b'>x</property>" +
                "</resourceProperties></memento>");
            // With no enabled key the pool reads as disabled, and the lifetime takes its default
            // of 1800000.
            Assert.True(config.PoolDisabled);
            Assert.Equal(1800000L, config.Lifetime);
            var table = Assert.IsType<TableProperty>(config.Properties.Single());
            // Row 0 holds a value only for column b, so column a reads as an empty string.
            Assert.Equal(new[] { "", "x" }, table.GetRow(0));

            // A property kind other than the ones handled, here list, is refused with
            // NotImplementedException.
            Assert.Throws<NotImplementedException>(() => GlobalResourceConfigSerializer.Deserialize(new GlobalResourceConfig(),
                "<memento><moduleName>m</moduleName><resourceName>r</resourceName><resourceProperties>" +
                "<property key='p::type'>list</property></resourceProperties></memento>"));
        }

        [Fact]
        public void GlobalSchemasAreWrittenAndReadBack()
        {
            IGlobalSchemaService schemas = server.Login().GetService<IGlobalSchemaService>();

            // The two booleans are written as True and False.
            StudioServer.Await(done => schemas.UpsertGlobalSchema("Customer", "<xs:schema/>", "sales", "alice", true, "load", "csv1", false, done));
            XElement written = server.Commands("globalSchemaManager/upsertGlobalSchema").Single().Element("schema");
            Assert.Equal(new[] { "Customer", "<xs:schema/>", "sales", "alice", "True", "load", "csv1", "False" },
                new[] { "name", "schema", "projectName", "projectOwner", "projectShared", "script", "component", "input" }.Select(a => (string)written.Attribute(a)));

            // Any other name gets an empty answer, which GetGlobalSchema turns into null, as the
            // Nobody lookup below checks.
            server.Answer("globalSchemaManager/getGlobalSchema", c => (string)c.Element("schema").Attribute("name") != "Customer" ? "" :
                "<globalSchemaItem name='Customer' schema='&lt;xs:schema/&gt;' projectName='sales' projectOwner='alice' projectShared='true'" +
                " script='load' component='csv1' category='output' owner='alice' group='dev' mode='420'/>");
            // The escaped schema attribute is read back unescaped, and category lands in Io.
            GlobalSchema read = StudioServer.Await<GlobalSchema>(done => schemas.GetGlobalSchema("Customer", done));
            Assert.Equal(new[] { "Customer", "<xs:schema/>", "sales", "alice", "load", "csv1", "output", "alice", "dev" },
                new[] { read.Name, read.Schema, read.ProjectName, read.ProjectOwner, read.Script, read.Component, read.Io, read.Owner, read.Group });
            Assert.True(read.ProjectShared);
            // The mode attribute is read as a decimal number.
            Assert.Equal(420, read.Mode);
            Assert.Null(StudioServer.Await<GlobalSchema>(done => schemas.GetGlobalSchema("Nobody", done)));

            StudioServer.Await(done => schemas.UpdateGlobalSchema(new UpdateContext { Name = "Customer", Owner = "bob", Group = "ops", Mode = 384 }, done));
            XElement permissions = server.Commands("globalSchemaManager/updateGlobalSchema").Single().Element("context");
            // Mode 384 is written as its decimal text.
            Assert.Equal(new[] { "Customer", "bob", "ops", "384" }, new[] { "name", "owner", "group", "mode" }.Select(a => (string)permissions.Attribute(a)));

            server.Answer("globalSchemaManager/canWriteToTheGlobalSchema", c => "<canWrite value='false'/>");
            // The value attribute of canWrite is read into the boolean result.
            Assert.False(StudioServer.Await<bool>(done => schemas.CanWriteToTheGlobalSchema("Customer", done)));
        }
    }
}
