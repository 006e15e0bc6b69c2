/*
 * Hosts a script diagram on a WPF canvas: it opens memo icons as expanded memo panels, keeps link
 * end points following their icons, and drives the PSP block highlight animation. The constructor
 * creates the nested animation manager and hooks double-click and Loaded. OnLoaded subscribes to
 * the view model's selection and PSP-visibility events once, and OnDispose removes those handlers.
 * Selection changes and icon PSP changes all go to ChangeAnimationState, which stops every
 * animation and then restarts the ones around the current selection. An expanded memo hides its
 * icon while open and restores it on close.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Sollador.DataSpider.Framework.DataObjects;
    using Sollador.DataSpider.Framework.Util;
    using Sollador.DataSpider.WebStudio.Designer.Models.Script;
    using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
    using Sollador.DataSpider.WebStudio.Designer.Views.Memo;

    #endregion
    
    /// <summary>Designer canvas for Script.</summary>
    public class ScriptCanvas : EditorCanvas
    {
        /// <summary>
        /// Owns the PSP block animation state for this canvas; it is disposed in OnDispose, after
        /// which any refresh still queued on the dispatcher does nothing.
        /// </summary>
        private readonly PspBlockAnimationManager pspBlockAnimationManager;

        public ScriptCanvas()
        {
            this.pspBlockAnimationManager = new PspBlockAnimationManager(this);
            
            this.IconDoubleClick += this.OnIconDoubleClick;
            // View-model events are attached in OnLoaded rather than here; OnLoaded then
            // unsubscribes itself, so a second Loaded does not attach the handlers twice.
            this.Loaded += this.OnLoaded;
        }

        public ScriptCanvasViewModel ViewModel
        {
            get
            {
                // Resolved from DataContext on every access and not cached, so it always reflects
                // the current DataContext.
                return ControlUtil.CastDataContext<ScriptCanvasViewModel>(this);
            }
        }

        public IEnumerable<FlowLink> DataFlows
        {
            get
            {
                // Deferred query over Links that keeps only FlowLinks whose relation is a data
                // flow; each enumeration sees the links present at that moment.
                return from link in this.Links.Values.OfType<FlowLink>()
                       where link.DataContext.As<FlowLinkViewModel>().RelationModel.RelationType == RelationType.DataFlow
                       select link;
            }
        }

        protected override void OnDispose()
        {
            this.IconDoubleClick -= this.OnIconDoubleClick;
            this.ViewModel.IconSelectionChanged -= this.OnIconSelectionChanged;
            this.ViewModel.IsPspDataFlowVisibleChanged -= this.OnViewModelIsPspDataFlowVisibleChanged;

            // Expanded memos live in IconLayer as panels, not as entries in Icons, so they have to
            // be disposed here separately.
            foreach (var expandedMemo in this.IconLayer.Children.OfType<ExpandedMemo>())
            {
                expandedMemo.Dispose();
            }

            // Clears the manager's canvas reference, so dispatcher callbacks queued before this
            // point return without touching icons.
            this.pspBlockAnimationManager.Dispose();
        }

        protected override void DrawMemoLink(ImageIcon sourceIcon, ImageIcon targetIcon)
        {
            this.ViewModel.CreateMemoLink(
                sourceIcon.DataContext.As<IconViewModel>(), targetIcon.DataContext.As<IconViewModel>());
        }

        /// <summary>
        /// Overload used when the link is drawn from an open expanded memo; it is wired to the
        /// memo's Linked event in ShowExpandedMemo.
        /// </summary>
        private void DrawMemoLink(ExpandedMemo sourceIcon, ImageIcon targetIcon)
        {
            this.ViewModel.CreateMemoLink(
                sourceIcon.DataContext.As<ExpandedMemoViewModel>(), targetIcon.DataContext.As<IconViewModel>());
        }

        protected override void AddIconHook(object viewModel, ImageIcon icon)
        {
            // Only memo icons need extra work when they are added; all other icons return here.
            if (!MemoUtil.IsMemoViewModel(viewModel))
            {
                return;
            }

            var memoModel = viewModel.As<ComponentIconViewModel>().ComponentModel.As<MemoModel>();

            // A memo whose model is not minimized opens as an expanded panel as soon as its icon
            // joins the canvas.
            if (!memoModel.IsMinimized)
            {
                this.ShowExpandedMemo(memoModel);
            }
        }

        protected override void RemoveIconHook(object viewModel, ImageIcon icon)
        {
            if (!MemoUtil.IsMemoViewModel(viewModel))
            {
                return;
            }

            var memoModel = viewModel.As<ComponentIconViewModel>().ComponentModel.As<MemoModel>();

            // Delegates clean-up of the icon view models tied to this memo to MemoUtil, using the
            // canvas view model.
            MemoUtil.RemoveMemoRelatedIconViewModel(this.ViewModel, memoModel);
        }

        protected override void SetupLinkEndPoint(Link link, LinkItem item)
        {
            // The base sets up the end points first; the handlers below then keep them in place as
            // the icons change.
            base.SetupLinkEndPoint(link, item);

            // An end whose item is not a key in Icons gets only the base setup and no tracking.
            if ((item.From != null) && this.Icons.ContainsKey(item.From))
            {
                var fromIcon = this.Icons[item.From];
                // Each end point is recomputed on four triggers: the icon moving, the model's
                // connection point updating, and changes to its expanded or visible field.
                fromIcon.PositionMoved +=
                    (s, e) => this.RefreshComponentIconLink(fromIcon, link, link.FromEndPoint);

                var componentModel = fromIcon.DataContext.As<ComponentIconViewModel>().ComponentModel;
                componentModel.ConnectionPointUpdated +=
                    (s, e) => this.RefreshComponentIconLink(fromIcon, link, link.FromEndPoint);
                // The indexer expects the component model to contain both the expanded and visible
                // fields.
                componentModel.Fields[ComponentModel.KeyExpanded].FieldValueChanged +=
                    (IField s, FieldValueChangedEventArgs e) =>
                    this.RefreshComponentIconLink(fromIcon, link, link.FromEndPoint);
                componentModel.Fields[ComponentModel.KeyVisible].FieldValueChanged +=
                    (IField s, FieldValueChangedEventArgs e) =>
                    this.RefreshComponentIconLink(fromIcon, link, link.FromEndPoint);
            }

            if ((item.To != null) && this.Icons.ContainsKey(item.To))
            {
                var toIcon = this.Icons[item.To];
                toIcon.PositionMoved += (s, e) => this.RefreshComponentIconLink(toIcon, link, link.ToEndPoint);

                var componentModel = toIcon.DataContext.As<ComponentIconViewModel>().ComponentModel;
                componentModel.ConnectionPointUpdated +=
                    (s, e) => this.RefreshComponentIconLink(toIcon, link, link.ToEndPoint);
                componentModel.Fields[ComponentModel.KeyExpanded].FieldValueChanged +=
                    (IField s, FieldValueChangedEventArgs e) =>
                    this.RefreshComponentIconLink(toIcon, link, link.ToEndPoint);
                componentModel.Fields[ComponentModel.KeyVisible].FieldValueChanged +=
                    (IField s, FieldValueChangedEventArgs e) =>
                    this.RefreshComponentIconLink(toIcon, link, link.ToEndPoint);
            }
        }

        protected override void OnIconIsInPspBlockChanged(object sender, EventArgs e)
        {
            // An icon entering or leaving a PSP block can change which icons and links should
            // animate, so the whole state is rebuilt.
            this.pspBlockAnimationManager.ChangeAnimationState();
        }

        protected override void OnIconIsPspDataFlowVisibleChanged(object sender, EventArgs e)
        {
            this.pspBlockAnimationManager.ChangeAnimationState();
        }

        private void OnIconDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (sender is ImageIcon)
            {
                var imageIcon = (ImageIcon)sender;
                var iconViewModel = imageIcon.DataContext.As<IconViewModel>();
                // Only memo models react to a double-click here; a double-click on any other icon
                // does nothing in this handler.
                if (iconViewModel.RelatedModel is MemoModel)
                {
                    this.ShowExpandedMemo(iconViewModel.RelatedModel.As<MemoModel>());
                }
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.IconSelectionChanged += this.OnIconSelectionChanged;
            this.ViewModel.IsPspDataFlowVisibleChanged += this.OnViewModelIsPspDataFlowVisibleChanged;

            // Self-unsubscribing makes this a one-time setup.
            this.Loaded -= this.OnLoaded;
        }

        private void OnIconSelectionChanged(object sender, EventArgs e)
        {
            this.pspBlockAnimationManager.ChangeAnimationState();
        }

        private void OnViewModelIsPspDataFlowVisibleChanged(object sender, EventArgs e)
        {
            // Copies the canvas-wide flag to every icon and then to every data-flow link, so both
            // stay in step with the view model.
            foreach (var icon in this.Icons.Values)
            {
                icon.IsPspDataFlowVisible = this.ViewModel.IsPspDataFlowVisible;
            }

            foreach (var dataFlow in this.DataFlows)
            {
                dataFlow.IsPspDataFlowVisible = this.ViewModel.IsPspDataFlowVisible;
            }
        }

        public void ShowExpandedMemo(MemoModel memoModel)
        {
            // Finds the icon key whose memo model is this exact instance. Keys are copied to an
            // array first; when no key matches, the call does nothing.
            var viewModel = this.Icons.Keys.ToArray().Find(
                obj => MemoUtil.IsMemoViewModel(obj) && MemoUtil.GetMemoModel(obj) == memoModel);
            if (viewModel == null)
            {
                return;
            }

            ImageIcon iconifiedMemo = this.Icons[viewModel];
            // The icon stays in Icons but is collapsed, so the expanded panel appears in its
            // place.
            iconifiedMemo.Visibility = Visibility.Collapsed;

            // The icon's rendered width is passed so the panel can be placed relative to it.
            var expandedMemo = new ExpandedMemo(memoModel, iconifiedMemo.ActualWidth);

            // Kept in a variable so the Closed handler can detach the same delegate from
            // memoModel.Removed; if the model is removed while the panel is open, the panel is
            // taken out of the layer.
            EventHandler removed = (sender, args) => this.IconLayer.Children.Remove(expandedMemo);

            expandedMemo.Closed += (s, e) =>
                {
                    // Closing reverses the expansion: the icon shows again, the panel is hidden,
                    // removed and disposed, and the Removed handler is detached.
                    iconifiedMemo.Visibility = Visibility.Visible;
                    expandedMemo.Visibility = Visibility.Collapsed;
                    this.IconLayer.Children.Remove(expandedMemo);
                    expandedMemo.Dispose();
                    memoModel.Removed -= removed;
                };

            expandedMemo.VisibilityChanged += (sender, args) =>
                {
                    // When the panel becomes visible and the memo is not minimized, it is
                    // repositioned from the model: Left comes from CalculateLeft with the icon
                    // width, and Top is the model's LocationY.
                    if (!memoModel.IsMinimized && (expandedMemo.Visibility == Visibility.Visible))
                    {
                        expandedMemo.Left = ExpandedMemoViewModel.CalculateLeft(memoModel, iconifiedMemo.ActualWidth);
                        expandedMemo.Top = memoModel.LocationY;
                    }
                };

            // Deleting from the panel removes the icon through its view-model key, which in turn
            // runs RemoveIconHook.
            expandedMemo.Deleted += (s, e) => this.RemoveIcon(viewModel);
            // A resized panel can extend past the canvas, so the canvas size and scroll are
            // recalculated around the icon.
            expandedMemo.Resized += (s, e) => this.CalcCanvasSizeAndScroll(iconifiedMemo);
            expandedMemo.Linked += (s, e) => this.DrawMemoLink(expandedMemo, e.LinkTo);

            memoModel.Removed += removed;

            // Added to the layer only after every handler is wired.
            this.IconLayer.Children.Add(expandedMemo);
        }

        /// <summary>
        /// Linear search by reference equality on the component model; returns null when no icon
        /// has that model.
        /// </summary>
        private ImageIcon LookupImageIconByComponentModel(ComponentModel model)
        {
            foreach (var icon in this.Icons.Values)
            {
                if (icon.DataContext is ComponentIconViewModel)
                {
                    var componentModel = ((ComponentIconViewModel)icon.DataContext).ComponentModel;
                    if (componentModel == model)
                    {
                        return icon;
                    }
                }
            }

            return null;
        }

        private void RefreshComponentIconLink(ImageIcon icon, Link link, EndPoint endPoint)
        {
            var componentModel = ((ComponentIconViewModel)icon.DataContext).ComponentModel;
            if (componentModel.IsVisible)
            {
                Point iconPoint = icon.ImageCenterPoint;
                endPoint.Point = new Point(iconPoint.X, iconPoint.Y);
            }
            else
            {
                // The component returned here is where the end is drawn while the original is
                // hidden.
                var alternativeLinkPoint = ComponentModelUtil.GetAlternativeLinkPoint(componentModel);

                if (alternativeLinkPoint == null)
                {
                    link.SetCurrentValue(FlowLink.IsVisibleProperty, false);
                    // The binding to the relation's visibility stays, so the link shows again
                    // when the model makes the relation visible.
                    return;
                }

                // When the alternative component has no icon on this canvas, the end stays put.
                ImageIcon alternativeLinkTargetIcon = this.LookupImageIconByComponentModel(alternativeLinkPoint);
                if (alternativeLinkTargetIcon == null)
                {
                    return;
                }

                Point iconPoint = alternativeLinkTargetIcon.ImageCenterPoint;
                endPoint.Point = new Point(iconPoint.X, iconPoint.Y);
            }
        }

        /// <summary>
        /// Rebuilds PSP block highlighting: the selected icons in a block, the other icons in the
        /// same block, and the data-flow links of those blocks.
        /// </summary>
        private class PspBlockAnimationManager : IDisposable
        {
            /// <summary>
            /// Set to null by Dispose; queued callbacks check for that before doing anything.
            /// </summary>
            private ScriptCanvas scriptCanvas;

            public PspBlockAnimationManager(ScriptCanvas scriptCanvas)
            {
                this.scriptCanvas = scriptCanvas;
            }

            public void ChangeAnimationState()
            {
                // Run animation task through Dispatcher
                this.scriptCanvas.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The queued action can run after Dispose, so a null canvas turns it into
                        // a no-op. Each call queues its own full stop-and-begin cycle.
                        if (this.scriptCanvas == null)
                        {
                            return;
                        }

                        // Everything is stopped first, so blocks that are no longer selected stop
                        // animating before the current set starts.
                        this.Stop();
                        this.Begin();
                    }));
            }

            private void Stop()
            {
                // The typed loop variable casts every icon, so Icons is expected to hold only
                // ComponentIcon values.
                foreach (ComponentIcon icon in this.scriptCanvas.Icons.Values)
                {
                    icon.StopPspBlockAnimation();
                }

                foreach (var dataFlow in this.scriptCanvas.DataFlows)
                {
                    dataFlow.StopPspBlockAnimation();
                }
            }

            private void Begin()
            {
                // The same sequence is enumerated twice, once for icons and once to collect their
                // links.
                IEnumerable<ComponentIcon> animationIcons = this.GetAnimationIcons();
                foreach (var icon in animationIcons)
                {
                    icon.BeginPspBlockAnimation();
                }

                foreach (var link in this.GetAnimationLinks(animationIcons))
                {
                    link.BeginPspBlockAnimation();
                }
            }

            private IEnumerable<ComponentIcon> GetAnimationIcons()
            {
                // Deferred query: it runs once for the list constructor and again in the loop
                // below.
                IEnumerable<ComponentIcon> selectedIcons =
                    from icon in this.scriptCanvas.SelectedIcons.OfType<ComponentIcon>()
                    where icon.IsInPspBlock
                    select icon;

                var animationIconList = new List<ComponentIcon>(selectedIcons);
                foreach (var selectedIcon in selectedIcons)
                {
                    animationIconList.AddRange(this.GetSamePspBlockIcons(selectedIcon));
                }

                // Distinct removes overlap. For example, selected A and B in one block with C give
                // [A, B] plus [A, B, C] twice, which yields A, B, C.
                return animationIconList.Distinct();
            }

            private IEnumerable<FlowLink> GetAnimationLinks(IEnumerable<ComponentIcon> animationIcons)
            {
                var animationLinkList = new List<FlowLink>();
                foreach (var animationIcon in animationIcons)
                {
                    animationLinkList.AddRange(this.GetSamePspBlockLinks(animationIcon));
                }

                // Icons in the same block report the same flows, so duplicates are removed here.
                return animationLinkList.Distinct();
            }

            private IEnumerable<ComponentIcon> GetSamePspBlockIcons(ComponentIcon icon)
            {
                ComponentModel componentModel = icon.DataContext.As<ComponentIconViewModel>().ComponentModel;

                // Components that have no icon on this canvas map to null and are dropped.
                return (from model in componentModel.GetSamePspBlockComponents()
                        select this.GetComponentIconFor(model)).Where(compIcon => compIcon != null);
            }

            private IEnumerable<FlowLink> GetSamePspBlockLinks(ComponentIcon icon)
            {
                ComponentModel componentModel = icon.DataContext.As<ComponentIconViewModel>().ComponentModel;

                return (from relation in componentModel.GetSamePspBlockDataFlows()
                        select this.GetDataFlowFor(relation)).Where(dataFlow => dataFlow != null);
            }

            private ComponentIcon GetComponentIconFor(ComponentModel componentModel)
            {
                foreach (ComponentIcon icon in this.scriptCanvas.Icons.Values)
                {
                    var model = icon.DataContext.As<ComponentIconViewModel>().ComponentModel;
                    // Matches by ID rather than by reference, unlike
                    // LookupImageIconByComponentModel.
                    if (model.ID == componentModel.ID)
                    {
                        return icon;
                    }
                }

                return null;
            }

            private FlowLink GetDataFlowFor(RelationModel relation)
            {
                // Linear search by relation ID over the data-flow links only; returns null when
                // none matches.
                foreach (var link in this.scriptCanvas.DataFlows)
                {
                    var linkViewModel = link.DataContext.As<FlowLinkViewModel>();
                    if (linkViewModel.RelationModel.ID == relation.ID)
                    {
                        return link;
                    }
                }

                return null;
            }

            public void Dispose()
            {
                // Only the canvas reference is dropped; running animations are left as they are.
                this.scriptCanvas = null;
            }
        }
    }
}
