/*
 * Holds one XML namespace declaration as two string fields, a qualified name such as "xmlns:a" and
 * a URI, stored in the DataModel field collection. The model's FieldValueChanged event is relayed
 * as SchemaUpdated. Values pushed from a bound model through OnBindTargetFieldValueChanged are
 * copied in and then raise BindElementModified. Prefix is derived from the stored qualified name,
 * so that name must start with "xmlns".
 */
using System;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.Schema
{
	public class SchemaNamespaceModel : DataModel
	{
		/// <summary>
		/// Starts as an empty delegate so it can be raised without a null check.
		/// </summary>
		private EventHandler bindElementModified = delegate { };

		public event EventHandler BindElementModified
		{
			add { this.bindElementModified += value; }
			remove { this.bindElementModified -= value; }
		}

		private EventHandler schemaUpdated = delegate { };
		
		public event EventHandler SchemaUpdated
		{
			add { this.schemaUpdated += value; }
			remove { this.schemaUpdated -= value; }
		}

		public const string KeyQname = "QName";
		public const string KeyUri = "uri";

		/// <summary>
		/// The prefix is normalised: "a" becomes "xmlns:a", while "xmlns" and "xmlns:a" are kept as
		/// given. A null qName throws at StartsWith.
		/// </summary>
		public SchemaNamespaceModel(string uri, string qName) : this(uri)
		{
			if (qName == "xmlns" || qName.StartsWith("xmlns:"))
			{
				this.QName = qName;
			}
			else
			{
				this.QName = "xmlns:" + qName;
			}
		}

		/// <summary>
		/// Create an instance of SchemaNamespaceModel.
		/// </summary>
		public SchemaNamespaceModel(string uri)
		{
			this.Uri = uri;
			this.QName = "xmlns";

			// Subscribed only after Uri and QName are set, so OnFieldValueChanged does not run for
			// the initial values.
			this.FieldValueChanged += OnFieldValueChanged;
		}

		/// <seealso cref="DataModel.Initialize" />
		protected override void Initialize()
		{
			this.AddField(new StringField(KeyQname, "xmlns"));
			this.AddField(new StringField(KeyUri, ""));
		}

		public string QName
		{
			get { return (string)this.Fields[KeyQname].Value; }
			set { this.Fields[KeyQname].Value = value; }
		}

		public string Uri
		{
			get { return (string)this.Fields[KeyUri].Value; }
			set { this.Fields[KeyUri].Value = value; }
		}

		public string Prefix
		{
			get
			{
				if (this.QName == "xmlns")
				{
					return "";
				}
				else
				{
					// Drops the six characters of "xmlns:", so "xmlns:a" gives "a". Any other
					// QName shorter than six characters throws here.
					return this.QName.Remove(0, 6);
				}
			}
		}

		public bool IsEquivalentTo(SchemaNamespaceModel ns)
		{
			return this.QName == ns.QName
					&& this.Uri == ns.Uri;
		}

		/// <summary>
		/// e.Name must be one of the keys registered in Initialize. BindElementModified is raised
		/// even when the value was already equal.
		/// </summary>
		public void OnBindTargetFieldValueChanged(IField field, FieldValueChangedEventArgs e)
		{
			// [COLJ-78] sync Valuechange of bind model to namespace model.
			if (this.Fields[e.Name].Value != e.NewValue)
				this.Fields[e.Name].Value = e.NewValue;

			this.bindElementModified(this, EventArgs.Empty);
		}

		private void OnFieldValueChanged(IField field, FieldValueChangedEventArgs args)
		{
			this.schemaUpdated(this, EventArgs.Empty);
		}
	}
}
