/*
 * Variable hint that creates a snippet bound to one schema attribute under a given XML input key.
 * The parameterless constructor stores an empty key and a null attribute.
 */
namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	using System;

	using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;

	using Models;

	internal class SchemaAttributeCodeSnippetHint : VariableCodeSnippetHint
	{
		private readonly string xmlInputKey;
		private readonly SchemaAttributeModel targetAttribute;

		internal SchemaAttributeCodeSnippetHint(string xmlInputKey, SchemaAttributeModel targetAttribute)
		{
			this.xmlInputKey = xmlInputKey;
			this.targetAttribute = targetAttribute;
		}

		public SchemaAttributeCodeSnippetHint() : this("", null) { }

		public override ICodeSnippet CreateCodeSnippet(string targetText)
		{
			// Every call returns a new snippet with the stored key and attribute. targetText is
			// ignored, and CanExecute always returns true.
			return new SchemaAttributeCodeSnippet() { XmlInputKey = xmlInputKey, Attribute = targetAttribute };
		}

		public override bool CanExecute(string targetText)
		{
			return true;
		}
	}
}
