/*
 * Holds one global schema record as a DataModel. Its values live in the base Fields collection,
 * keyed by the string constants below, rather than in backing fields. Initialize registers every
 * key with a typed field, and each property casts Fields[key].Value to its own type. A property's
 * type must therefore match the field kind registered for its key: string for StringField, bool
 * for BooleanField and int for IntField. GlobalSchemaService fills instances from response params
 * through these setters.
 */
using System.ComponentModel.DataAnnotations;

using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Models.GlobalSchema
{
	public class GlobalSchema : DataModel
	{
		const string NAME = "name";
		const string SCHEMA = "schema";
		const string PROJECT_NAME = "projectName";
		const string PROJECT_OWNER = "projectOwner";
		const string PROJECT_SHARED = "projectShared";
		const string SCRIPT = "script";
		const string COMPONENT = "component";
		const string IO = "io";
		const string OWNER = "owner";
		const string GROUP = "group";
		const string MODE = "mode";

		/// <summary>
		/// Registers each key with an initial value: empty strings for the text fields, false for
		/// projectShared and 0 for mode. Every property below depends on its key being registered
		/// here.
		/// </summary>
		protected override void Initialize()
		{
			base.AddField(new StringField(NAME, "")); 
			base.AddField(new StringField(SCHEMA, ""));
			base.AddField(new StringField(PROJECT_NAME, ""));
			base.AddField(new StringField(PROJECT_OWNER, ""));
			base.AddField(new BooleanField(PROJECT_SHARED, false));
			base.AddField(new StringField(SCRIPT, ""));
			base.AddField(new StringField(COMPONENT, ""));
			base.AddField(new StringField(IO, ""));
			base.AddField(new StringField(OWNER, ""));
			base.AddField(new StringField(GROUP, ""));
			base.AddField(new IntField(MODE, 0));
		}

		public string Name
		{
			get { return (string) this.Fields[NAME].Value; }
			set { this.Fields[NAME].Value = value; }
		}

		public string Schema
		{
			get { return (string) this.Fields[SCHEMA].Value; }
			set { this.Fields[SCHEMA].Value = value; }
		}

		public string ProjectName
		{
			get { return (string) this.Fields[PROJECT_NAME].Value; }
			set { this.Fields[PROJECT_NAME].Value = value; }
		}

		public string ProjectOwner
		{
			get { return (string) this.Fields[PROJECT_OWNER].Value; }
			set { this.Fields[PROJECT_OWNER].Value = value; }
		}

		public bool ProjectShared
		{
			get { return (bool) this.Fields[PROJECT_SHARED].Value; }
			set { this.Fields[PROJECT_SHARED].Value = value; }
		}

		public string Script
		{
			get { return (string) this.Fields[SCRIPT].Value; }
			set { this.Fields[SCRIPT].Value = value; }
		}

		public string Component
		{
			get { return (string) this.Fields[COMPONENT].Value; }
			set { this.Fields[COMPONENT].Value = value; }
		}

		public string Io
		{
			get { return (string) this.Fields[IO].Value; }
			set { this.Fields[IO].Value = value; }
		}

		public string Owner
		{
			get { return (string) this.Fields[OWNER].Value; }
			set { this.Fields[OWNER].Value = value; }
		}

		public string Group
		{
			get { return (string) this.Fields[GROUP].Value; }
			set { this.Fields[GROUP].Value = value; }
		}

		public int Mode
		{
			get { return (int) this.Fields[MODE].Value; }
			set { this.Fields[MODE].Value = value; }
		}
	}
}
