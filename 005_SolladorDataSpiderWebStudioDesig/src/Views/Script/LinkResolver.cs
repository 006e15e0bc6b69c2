/*
 * Builds a flow-link view model joining the icons of a relation's two endpoint models and
 * registers it on the canvas view model. Pending relations are retried whenever a component whose
 * ID matches either end is added, and leave the list once linked.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script {
    public class LinkResolver {
        private readonly ScriptCanvasViewModel canvasViewModel;
        private readonly ObservableCollection<IconViewModel> icons;
        private readonly ScriptContent script;
        private readonly List<RelationModel> unresolvedRelation = new List<RelationModel>();

        public LinkResolver(ScriptCanvasViewModel canvasViewModel, ScriptContent script, ObservableCollection<IconViewModel> icons) {
            this.canvasViewModel = canvasViewModel;
            this.script = script;
            this.icons = icons;
        }

        public void ComponentAdded(ComponentModel component) {
            foreach (var rel in ArrayUtil.Filter(unresolvedRelation, rel => rel.FromID == component.ID || rel.ToID == component.ID)) {
                if (AddLink(rel) != null) {
                    unresolvedRelation.Remove(rel);
                }
            }
        }

        public FlowLinkViewModel AddLink(RelationModel relation) {
            FlowLinkViewModel link = null;
            // The object casts force reference equality, so an icon matches only the exact model
            // instance the relation holds, not an equal copy.
            var fromIcon = icons.FirstOrDefault(icon => (object)icon.RelatedModel == (object)relation.FromModel);
            var toIcon = icons.FirstOrDefault(icon => (object)icon.RelatedModel == (object)relation.ToModel);
            // With either icon absent, nothing reaches the canvas, and null tells ComponentAdded
            // to keep the relation pending.
            if (fromIcon == null || toIcon == null) {
                return null;
            }
            link = new FlowLinkViewModel(relation, fromIcon, toIcon, canvasViewModel.IsPspDataFlowVisible);
            canvasViewModel.AddLink(link);
            return link;
        }
    }
}
