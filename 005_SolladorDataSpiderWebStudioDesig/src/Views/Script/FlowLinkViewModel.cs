using System;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using System.Windows.Media;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    /// <summary>
    /// Flow/BracketLink 연결선 ViewModel.
    /// </summary>
    public class FlowLinkViewModel : LinkViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 선의 표시 여부 속성.
        /// </summary>
        private bool visible = true;

        /// <summary>
        /// 스트로크 대쉬 어레이.
        /// </summary>
        private DoubleCollection strokeDashArray;

        /// <summary>
        /// Arrow Line 표시 여부.
        /// </summary>
        private bool arrowLineVisible;

        /// <summary>
        /// PSP DataFlow 표시 여부.
        /// </summary>
        private bool pspDataFlowVisible;

        /// <summary>
        /// 실행되었는지의 여부를 나타내는 변수.
        /// </summary>
        private bool executed;

        /// <summary>
        /// DataFlow Link가 PspBlock에 포함되었는지에 대한 여부를 바꾸기 위한 Command
        /// </summary>
        private readonly TogglePspDataFlowCommand togglePspDataFlowCommand;

        /// <summary>
        /// PSP DataFlow 전환 Command가 등록된 메뉴 항목
        /// </summary>
        private readonly CommandMenuItemViewModel togglePspDataFlowCommandViewModel;

        /// <summary>
        /// DataFlow의 stroke color.
        /// </summary>
        private static readonly Brush DataFlowNormalStroke = new SolidColorBrush(Colors.Orange);

        /// <summary>
        /// BracketLink의 stroke color.
        /// </summary>
        private static readonly Brush BracketLinkNormalStroke = new SolidColorBrush(Color.FromArgb(255, 204, 204, 255));

        /// <summary>
        /// MemoLink의 stroke color.
        /// </summary>
        private static readonly Brush MemoLinkNormalStroke = new SolidColorBrush(Color.FromArgb(255, 100, 200, 175));

        /// <summary>
        /// Initializes a new instance of the FlowLinkViewModel class.
        /// </summary>
        /// <param name="relationModel">모델.</param>
        /// <param name="linkFrom">시작 아이템.</param>
        /// <param name="linkTo">완료 아이템.</param>
        /// <param name="pspDataFlowVisible">PSP Data Flow 표시여부</param>
        public FlowLinkViewModel(RelationModel relationModel, IEditorItem linkFrom, IEditorItem linkTo, bool pspDataFlowVisible)
            : base(relationModel, linkFrom, linkTo)
        {
            // Set before Init, which reads IsPspDataFlowVisible to choose between the PSP style
            // and the plain data flow style.
            this.pspDataFlowVisible = pspDataFlowVisible;
            this.Init();
            // Created after base construction, so RefreshEnabled in its constructor can already
            // read RelationModel and its script.
            this.togglePspDataFlowCommand = new TogglePspDataFlowCommand(this);
            IsVisible = relationModel.IsVisible;
            // Both subscriptions are undone in OnDispose. Add any new subscription there too, or
            // the model keeps this view model reachable.
            relationModel.Fields[RelationModel.KeyVisible].FieldValueChanged += this.OnFieldValueChanged;
            relationModel.Script.PspStateChanged += this.OnScriptPspStateChanged;
            // Only data flow links get the PSP toggle menu item. For other link kinds
            // togglePspDataFlowCommandViewModel stays null.
            if (relationModel.RelationType == RelationType.DataFlow)
            {
                this.togglePspDataFlowCommandViewModel = new CommandMenuItemViewModel(ScriptStrings.EnablePspDataFlowCommandMenu, this.togglePspDataFlowCommand, null)
               {
                   IsCheckable = true,
                   IsChecked = this.togglePspDataFlowCommand.IsInPspBlock
               };
                this.CommandItems.Add(this.togglePspDataFlowCommandViewModel);
                this.CommandItems.Add(new MenuSeparatorViewModel());
                // This handler is attached only here, so OnInPspBlockChanged can rely on the menu
                // item being non-null.
                relationModel.Fields[RelationModel.KeyInPspBlock].FieldValueChanged += OnInPspBlockChanged;
            }
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            RelationModel.Fields[RelationModel.KeyVisible].FieldValueChanged -= OnFieldValueChanged;
            RelationModel.Script.PspStateChanged -= this.OnScriptPspStateChanged;
            // Mirrors the constructor's condition, so only the handler that was attached is
            // detached.
            if (RelationModel.RelationType == RelationType.DataFlow)
            {
                RelationModel.Fields[RelationModel.KeyInPspBlock].FieldValueChanged -= OnInPspBlockChanged;
            }
        }

        /// <summary>
        /// Gets the RelationModel.
        /// </summary>
        public RelationModel RelationModel
        {
            get
            {
                return (RelationModel)RelatedModel;
            }
        }

        /// <summary>
        /// 선의 표시여부.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.visible;
            }

            set
            {
                this.visible = value;
                this.NotifyPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Gets a value indicating whether arrow line visible.
        /// </summary>
        public bool IsArrowLineVisible
        {
            get
            {
                return this.arrowLineVisible;
            }
        }

        /// <summary>
        /// Is remove supported.
        /// </summary>
        public override bool IsRemovable
        {
            get
            {
                return RelationModel.IsRemovable;
            }
        }

        /// <summary>
        /// 실행되었는지의 여부를 가져오거나 설정합니다.
        /// </summary>
        public bool IsExecuted
        {
            get
            {
                return this.executed;
            }

            set
            {
                this.executed = value;
                this.NotifyPropertyChanged("IsExecuted");
            }
        }

        /// <summary>
        /// 그림표시 스타일.
        /// </summary>
        public DoubleCollection StrokeDashArray
        {
            get
            {
                return this.strokeDashArray;
            }

            set
            {
                this.strokeDashArray = value;
                this.NotifyPropertyChanged("StrokeDashArray");
            }
        }

        /// <summary>
        /// Gets 연결선 레이어 깊이.
        /// </summary>
        public int LayerDepth
        {
            get
            {
                // Data flow links get depth 1 and every other link kind gets depth 0.
                if (RelationModel.RelationType != RelationType.DataFlow)
                {
                    return 0;
                }

                return 1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether data flow is in psp block
        /// </summary>
        /// <remarks>
        /// only available in psp dataflow. 
        /// use in DataSpider WebStudio.
        /// This does not apply to DataSpider Engine.
        /// </remarks>
        public bool IsInPspBlock
        {
            get
            {
                if (RelationModel.RelationType != RelationType.DataFlow)
                {
                    return false;
                }

                return RelationModel.IsInPspBlock;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether psp dataflow is visible
        /// </summary>
        /// <remarks>
        /// use in DataSpider WebStudio.
        /// This does not apply to DataSpider Engine.
        /// </remarks>
        public bool IsPspDataFlowVisible
        {
            get
            {
                return this.pspDataFlowVisible;
            }

            // Changing the flag restyles the link through Init. No change notification is raised
            // for this property itself.
            set
            {
                this.pspDataFlowVisible = value;
                this.Init();
            }
        }

        /// <summary>
        /// IsVisible 필드의 값이 바뀌면 선의 표시 여부를 갱신한다.
        /// </summary>
        /// <param name="field">필드.</param>
        /// <param name="args">이벤트 인자.</param>
        private void OnFieldValueChanged(IField field, FieldValueChangedEventArgs args)
        {
            // Reads the value from the model, not from the event arguments.
            this.IsVisible = RelationModel.IsVisible;
        }

        /// <summary>
        /// 인 Psp 블락이 바뀌면 Init 및 CommandMenu를 다시 확인한다.
        /// </summary>
        /// <param name="field">필드.</param>
        /// <param name="args">이벤트 인자.</param>
        private void OnInPspBlockChanged(IField field, FieldValueChangedEventArgs args)
        {
            // Restyles first, then syncs the menu checkmark to the model's new flag.
            this.Init();
            this.togglePspDataFlowCommandViewModel.IsChecked = this.togglePspDataFlowCommand.IsInPspBlock;
        }

        /// <summary>
        /// 스크립트의 psp 상태가 바뀌었을때 커맨드의 이넙 상태를 한번 더 확인한다.
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="eventArgs">the event args</param>
        private void OnScriptPspStateChanged(object sender, EventArgs eventArgs)
        {
            // The script's PSP state, such as parallel streaming, decides whether the toggle can
            // be used.
            this.togglePspDataFlowCommand.RefreshEnabled();
        }

        /// <summary>
        /// 스트로크와 스트로크 딩쉐어레이 초기화.
        /// </summary>
        private void Init()
        {
            // Sets stroke, thickness, dash pattern and arrow visibility from the relation kind and
            // the PSP state.
            switch (RelationModel.RelationType)
            {
                case RelationType.DataFlow:
                    // The thick solid PSP style needs both the display option turned on and the
                    // link inside a PSP block. Otherwise the dashed orange style is used.
                    if (this.IsPspDataFlowVisible && this.IsInPspBlock)
                    {
                        this.NormalStroke = PspBlockUtil.DefaultPspBlockBrush;
                        this.StrokeThickness = 4;
                        // An empty dash array draws a solid line.
                        this.StrokeDashArray = new DoubleCollection();
                        this.arrowLineVisible = true;
                    }
                    else
                    {
                        this.NormalStroke = DataFlowNormalStroke;
                        this.StrokeThickness = 1;
                        // A dash of 5 then a gap of 5, measured in multiples of the stroke
                        // thickness.
                        this.StrokeDashArray = new DoubleCollection() { 5, 5 };
                        this.arrowLineVisible = true;
                    }

                    break;
                case RelationType.BracketLink:
                    this.NormalStroke = BracketLinkNormalStroke;
                    this.StrokeThickness = 1;
                    this.StrokeDashArray = new DoubleCollection() { 5, 5 };
                    this.arrowLineVisible = false;
                    break;
                // Memo links do not set StrokeDashArray, so they keep whatever pattern was set
                // before. On the first call that is null.
                case RelationType.MemoLink:
                    this.NormalStroke = MemoLinkNormalStroke;
                    this.StrokeThickness = 1;
                    this.arrowLineVisible = false;
                    break;
                default:
                    this.NormalStroke = Link.DefaultNormalStroke;
                    this.StrokeThickness = 1;
                    this.StrokeDashArray = new DoubleCollection();
                    this.arrowLineVisible = true;
                    break;
            }
        }

        /// <summary>
        /// TogglePspDataFlow Command
        /// </summary>
        internal class TogglePspDataFlowCommand : SimpleCommand
        {
            /// <summary>
            /// 해당 Command와 연결되 있는 Link
            /// </summary>
            private readonly FlowLinkViewModel linkViewModel;

            /// <summary>
            /// Initializes a new instance of the TogglePspDataFlowCommand class.
            /// </summary>
            /// <param name="linkViewModel">FlowLink의 ViewModel</param>
            internal TogglePspDataFlowCommand(FlowLinkViewModel linkViewModel)
            {
                this.linkViewModel = linkViewModel;
                // The command parameter is ignored.
                this.ExecuteAction = _ => this.TogglePspDataFlow();
                // The enabled state is computed once here. After that, the view model calls
                // RefreshEnabled when the script's PSP state changes.
                this.RefreshEnabled();
            }

            /// <summary>
            /// Gets RelationModel of the link view model
            /// </summary>
            private RelationModel RelationModel
            {
                get
                {
                    return this.linkViewModel.RelationModel;
                }
            }

            /// <summary>
            /// Gets a value indicating whether the RelationModel is in the Psp or not
            /// </summary>
            public bool IsInPspBlock
            {
                get
                {
                    return this.RelationModel.IsInPspBlock;
                }
            }

            /// <summary>
            /// RelationModel의 IsInPspBlock을 변경해 Psp의 범위 혹은 메인 스크립트의 범위에 있도록 한다.
            /// </summary>
            private void TogglePspDataFlow()
            {
                // This only flips the model flag. It does not restyle the link or update the menu
                // checkmark itself.
                this.RelationModel.IsInPspBlock = !this.RelationModel.IsInPspBlock;
            }

            /// <summary>
            /// 해당 Command를 실행할 수 있는지 없는지를 다툼.
            /// </summary>
            internal void RefreshEnabled()
            {
                // The checks run in priority order. With no script, or later with no source model,
                // IsEnabled is left as it was.
                if (this.RelationModel.Script == null)
                {
                    return;
                }

                // Parallel streaming scripts disable the toggle for every link, even for links
                // already in a PSP block.
                if (this.RelationModel.Script.IsParallelStreaming)
                {
                    this.IsEnabled = false;
                    return;
                }

                if (this.RelationModel.RelationType != RelationType.DataFlow)
                {
                    this.IsEnabled = false;
                    return;
                }

                // A link already in a PSP block can always be taken out, without asking the source
                // model.
                if (this.RelationModel.IsInPspBlock)
                {
                    this.IsEnabled = true;
                    return;
                }

                if (this.RelationModel.FromModel == null)
                {
                    return;
                }

                // Otherwise the source item decides whether it can start a data flow inside a PSP
                // block.
                this.IsEnabled = this.RelationModel.FromModel.CanCreateInPspOutputDataFlow();
            }
        }
    }
}
