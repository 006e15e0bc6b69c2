/*
 * Backs the dialog that adds or renames a custom-logic group. The constructor builds one tab
 * holding a multi-line description field bound to the comment property, chooses the name and
 * registers a name validator. An empty groupName means add mode, where a new name is derived from
 * the existing groups. Otherwise the named group is looked up into groupDefinition, and a non-null
 * groupDefinition switches Description and Apply to edit mode. Apply writes Name and the comment
 * back into the shared definitions object, by rename or add, then runs the optional callback.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;


namespace Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic
{
	/// <summary>
	/// ユーザ定義処理設定画面上のインプット・アウトプット設定画面の情報を保持するViewer
	/// </summary>
	public class CustomLogicGroupConfigViewModel : TemplatePropertyConfigViewModel
	{
		/// <summary>
		/// Starts as an empty string. GetProperties exposes it, and Apply passes its value as the
		/// group comment.
		/// </summary>
		private readonly SimpleProperty comment = new SimpleProperty("comment", "");
		
		private CustomLogicDefinitions definitions;

		/// <summary>
		/// Group being edited. Whether it is null decides between the add and edit branches in
		/// Description and Apply.
		/// </summary>
		private GroupDefinition groupDefinition;

		/// <summary>
		/// ユーザ定義処理設定用のViewModelインスタンスを初期化します。
		/// </summary>
		/// <param name="definitions">InputまたはOutputのグループ設定が格納されたオブジェクト</param>
		/// <param name="groupName">グループ名</param>
		public CustomLogicGroupConfigViewModel(CustomLogicDefinitions definitions, string groupName = "")
		{
			this.definitions = definitions;
			var group = new SimpleConfigElementGroup("default", CustomLogicStrings.GroupConfiguratorRequiredSettingsTabLabel,
				new[] { new ConfigElementField(FieldConstraintUtil.CreateMultipleLineFillin("comment", "default", CustomLogicStrings.GroupConfiguratorDescriptionLabel),
									   comment) });
			Groups.Add(group);

			if(string.IsNullOrEmpty(groupName))
			{
				NamingManager namingManager = new NamingManager(definitions.Groups);
				// The name is produced by a NamingManager built over the existing groups from the
				// default label, and the validator below still rejects it if it collides.
				Name = namingManager.NewName(CustomLogicStrings.GroupConfiguratorDefaultName);
			}
			else
			{
				// If no group carries groupName, this yields null, so Description and Apply act as
				// in add mode while Name keeps the given value.
				groupDefinition = definitions.Groups.FirstOrDefault(group1 => group1.Name == groupName);
				Name = groupName;
			}

			this.AddNameValidator(
				(name) =>
					{
						// Returning null means the name is valid, and a ValidationResult carries
						// the error text shown for empty or duplicate names.
						if(string.IsNullOrEmpty(name))
						{
							return new ValidationResult(CustomLogicStrings.GroupConfiguratorNameRequiredError);
						}
						// The duplicate check runs against every group except the one being
						// edited, so an edited group may keep its current name.
						if(name != groupName && definitions.Groups.Any(group1 => group1.Name == name))
						{
							// 重複
							return new ValidationResult(CustomLogicStrings.GroupConfiguratorNameDuplicatedError);
						}
						return null;
					}
				);
		}

		#region IPropertyConfigViewModelの実装

		public override String Header
		{
			get
			{
				return "";
			}
		}

		public override string DisplayName
		{
			get { return CustomLogicStrings.GroupConfiguratorDisplayName; }
		}

		
		public override string Description
		{
			get
			{
				if(groupDefinition != null)
				{
					return CustomLogicStrings.GroupConfiguratorDescriptionEdit;
				}
				return CustomLogicStrings.GroupConfiguratorDescriptionAdd;
			}
		}

		public override Property[] GetProperties()
		{
			return new Property[] {comment}; 
		}

		public override void Apply(Action callback = null)
		{
			if(groupDefinition != null)
			{
				// Passes the stored old name as the key, so the comment is updated even when Name
				// is unchanged.
				definitions.RenameGroup( groupDefinition.Name, Name, comment.Value );
			}
			else
			{
				definitions.AddGroup(Name, comment.Value);
			}
			// The callback runs only after definitions has been updated.
			if(callback != null) callback();
		}
		#endregion
	}
}
