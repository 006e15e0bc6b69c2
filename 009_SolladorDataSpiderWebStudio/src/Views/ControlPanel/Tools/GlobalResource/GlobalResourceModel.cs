/*
 * Wraps a model GlobalResource as a display row and turns its fields into text for the list. It
 * builds an icon URI from the module and resource names, a "module (resource)" style label, a
 * current-load and passive-size pool count, and a capacity text chosen by pool type. Every
 * property except Resource reads through the wrapped resource, so only the constructor that takes
 * one yields usable values.
 */
using System;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalResource;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
	using GlobalResource = Sollador.DataSpider.WebStudio.Models.GlobalResource.GlobalResource;
	public class GlobalResourceModel : NamedObject
	{
		private readonly GlobalResource resource;

		public GlobalResourceModel()
		{
		}

		public GlobalResourceModel(GlobalResource resource)
		{
			this.resource = resource;
		}

		public GlobalResource Resource
		{
			get { return resource; }
		}

		public string ImageUri
		{
			get
			{
				// For example, module "db" and resource "conn" give
				// /globalResourceManager/image/db/conn/icon.
				return string.Format("/globalResourceManager/image/{0}/{1}/icon", resource.ModuleName, resource.ResourceName);
			}
		}

		public string Name
		{
			get { return resource.Name; }
		}

		public string Type
		{
			get { return resource.Type; }
		}

		public string ResourceType
		{
			get
			{
                // Joins the module label and the resource label using the SpaceAndBracketOpen and
                // BracketClose resource strings.
                return resource.ModuleLabel + GlobalResourceStrings.SpaceAndBracketOpen + resource.ResourceLabel + GlobalResourceStrings.BracketClose;
			}
		}

		public string Owner
		{
			get { return resource.Owner; }
		}

		public string PoolCount
		{
			get
			{
                // Puts the current load first and the passive size inside the same bracket strings
                // used by ResourceType.
                return resource.CurrentLoad + GlobalResourceStrings.SpaceAndBracketOpen + resource.PassiveSize + GlobalResourceStrings.BracketClose;
			}
		}

		public string MaxCapacity
		{
			get
			{
				// Disabled and Unlimited map to localized text, and Limited shows the numeric
				// maximum. Any other PoolType value throws ArgumentException.
				switch (resource.PoolType)
				{
					case PoolType.Disabled:
						return GlobalResourceStrings.PoolTypeDisabled;
					case PoolType.Unlimited:
                        return GlobalResourceStrings.PoolTypeUnlimited;
					case PoolType.Limited:
						return resource.MaxCapacity.ToString();
					default:
                        throw new ArgumentException("Unknown Pool Type : " + resource.PoolType);
				}
			}
		}

		public PoolType PoolType
		{
			get { return resource.PoolType; }
		}
	}
}
