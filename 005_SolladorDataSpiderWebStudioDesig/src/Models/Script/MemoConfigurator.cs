/*
 * Configures how memo components are created. The constructor registers the default component
 * fields plus extension attributes for visibility, size, text, colour channels, minimized state
 * and associated component, then sets the memo icon. CreateComponentModel builds a MemoModel with
 * the designer context kept from the constructor and gives it the same icon path.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script {
    public class MemoConfigurator : DefaultComponentConfigurator {
        private static readonly string IconImage = "/images/designer/MemoModel.png";
        /// <summary>
        /// Kept because the base only receives the StudioContext, while MemoModel needs the full
        /// DesignerContext.
        /// </summary>
        private readonly DesignerContext context;

        public MemoConfigurator(DesignerContext context) : base(context.StudioContext) {
            Assert.NotNull(context, "DesignerContext");
            this.context = context;

            ComponentModelUtil.InstallComponentDefaultFields(this);

            AddExtensionAttribute(new BooleanField(ComponentModel.KeyVisible, true));

            AddExtensionAttribute(new IntField(MemoModel.KeyWidth, 0));
            AddExtensionAttribute(new IntField(MemoModel.KeyHeight, 0));
            AddExtensionAttribute(new StringField(MemoModel.KeyText, ""));
            AddExtensionAttribute(new IntField(MemoModel.KeyWidth, 0));

            AddExtensionAttribute(new IntField(MemoModel.KeyForegroundR, 0));
            AddExtensionAttribute(new IntField(MemoModel.KeyForegroundG, 0));
            AddExtensionAttribute(new IntField(MemoModel.KeyForegroundB, 0));

            // Background channels default to 255 and foreground channels to 0.
            AddExtensionAttribute(new IntField(MemoModel.KeyBackgroundR, 255));
            AddExtensionAttribute(new IntField(MemoModel.KeyBackgroundG, 255));
            AddExtensionAttribute(new IntField(MemoModel.KeyBackgroundB, 255));
            AddExtensionAttribute(new BooleanField(MemoModel.KeyMinimized, false));
            AddExtensionAttribute(new StringField(MemoModel.KeyAssociatedComponent, ""));

            IconUri = new Uri(IconImage, UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// Each model gets its own Uri instance built from the same icon path.
        /// </summary>
        public override ComponentModel CreateComponentModel(ScriptContent script, string id) {
            MemoModel memo = new MemoModel(context, script, id) {
                IconUri = new Uri(IconImage, UriKind.RelativeOrAbsolute)
            };

            return memo;
        }
    }
}
