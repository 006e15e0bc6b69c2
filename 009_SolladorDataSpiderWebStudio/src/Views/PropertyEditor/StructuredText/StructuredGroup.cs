using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    /// <summary>
    /// Structured 전문에서 Group 노드를 나타내는 데이터 객체
    /// </summary>
    public class StructuredGroup : IRecordContainer, IRepeatableNode, ITreeNode, INotifyPropertyChanged
    {
        #region Private Fields

        private readonly StructuredTextType type;
        private ObservableCollection<ITreeNode> children = new ObservableCollection<ITreeNode>();
        private string path;
        private string name;
        private ITreeNode parent;
        private bool expanded;
        private bool selected;
        private bool initialized;

        #endregion

        #region Constructor

        public StructuredGroup( StructuredTextType type )
        {
            this.type = type;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// 새 Group 노드를 만듭니다.
        /// </summary>
        /// <param name="type">노드 타입</param>
        /// <param name="parent">부모 루트 노드</param>
        /// <returns>새 Group 노드</returns>
        public static StructuredGroup NewGroup( StructuredTextType type, IRootNode parent )
        {
            StructuredGroup group = new StructuredGroup( type )
            {
                Name = new NamingManager( StructuredTextUtil.GetChildNames( parent ) ).NewName( StructuredTextStrings.GroupNameDefault ),
                Parent = parent,
                IsUnlimited = true
            };

            // The path is computed explicitly because the setters skip rebuilding before
            // OnInitializeFinished.
            group.Path = StructuredTextUtil.CreatePath( group );

            group.OnInitializeFinished();

            return group;
        }
        #endregion

        #region ITreeNode Members

        /// <summary>
        /// 자식 treeNode 컬렉션의 변화가 있을 때 발생합니다.
        /// </summary>
        public event EventHandler<ChildrenChangedEventArgs> ChildrenChanged;

        /// <summary>
        /// treeNode 가 IsExpanded 속성변화시 발생합니다.
        /// </summary>
        public event EventHandler IsExpandedChanged;

        /// <summary>
        /// treeNode 의 각 속성의 변화시 이를 감지하는 핸들러입니다.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 구조화 전문 트리 구조 타입을 가져옵니다.
        /// </summary>
        public StructuredTextType StructuredTextType { get { return this.type; } }

        /// <summary>
        /// Structured 전문 타입을 가져옵니다.
        /// </summary>
        public TreeType TreeType { get { return TreeType.Structured; } }

        /// <summary>
        /// 해당 노드의 경로를 가져오거나 설정합니다.
        /// </summary>
        public string Path
        {
            get { return this.path; }
            set
            {
                this.path = value;
                OnPropertyChanged( "Path" );

                // Renaming or moving a group changes the paths of its records. Each child path is
                // rebuilt after this node's path is stored, and only once the group is
                // initialized.
                if( this.initialized )
                {
                    // 복수건 뎅타일 때 하위 항목의 경로명에 영향이 있어 처리가 필요합니다.
                    foreach( ITreeNode child in this.Children )
                    {
                        child.Path = StructuredTextUtil.CreatePath( child );
                    }
                }
            }
        }

        /// <summary>
        /// 해당 노드의 이름을 가져오거나 설정합니다.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                OnPropertyChanged( "Name" );

                if( this.initialized )
                {
                    Path = StructuredTextUtil.CreatePath( this );
                }
            }
        }

        public string ImageUri
        {
            get { return "/WebStudio.Studio;component/Images/StructuredGroup_small.png"; }
        }

        /// <summary>
        /// treeNode 의 부모를 가져오거나 설정합니다.
        /// </summary>
        public ITreeNode Parent
        {
            get { return this.parent; }
            set
            {
                Assert.NotNull( value, "Parent" );
                // A group may sit only directly under a StructuredRoot.
                Assert.IsTrue( value is StructuredRoot, "(parent is StructuredRoot)" );
                this.parent = value;

                if( this.initialized )
                {
                    Path = StructuredTextUtil.CreatePath( this );
                }
            }
        }

        /// <summary>
        /// treeNode 의 자식 collection 을 반환합니다.
        /// </summary>
        public IEnumerable<ITreeNode> Children { get { return this.children; } }

        /// <summary>
        /// treeNode 의 expand 상태 확인합니다.
        /// </summary>
        public bool IsExpanded
        {
            get { return this.expanded; }
            set
            {
                if( this.expanded != value )
                {
                    this.expanded = value;
                    OnPropertyChanged( "IsExpanded" );
                    OnIsExpandedChanged();
                }
                // Expanding always cascades to the parent, whether or not the state changed.
                if( this.expanded )
                {
                    this.Parent.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// treeNode 의 선택 상태를 확인합니다.
        /// </summary>
        public bool IsSelected
        {
            get { return this.selected; }
            set
            {
                if( this.selected != value )
                {
                    this.selected = value;
                    OnPropertyChanged( "IsSelected" );
                }
            }
        }

        /// <summary>
        /// 초기화 완료 여부
        /// </summary>
        public bool IsInitialized { get { return this.initialized; } }

        /// <summary>
        /// 현재 treeNode 의 child 를 추가합니다.
        /// </summary>
        /// <param name="child">추가할 child treeNode 객체.</param>
        public void Add( ITreeNode child )
        {
            AssertChild( child );

            // The child is renamed to a name that is unique among its siblings and reparented
            // before it is placed in the collection. ChildrenChanged fires only after the
            // collection holds the child.
            child.Name = StructuredTextUtil.NewName( this, child );
            child.Parent = this;

            this.children.Add( child );
            OnChildrenChanged( ChildrenChangedAction.Add );
        }

        /// <summary>
        /// 현재 treeNode 의 child 를 지정 인덱스에 추가합니다.
        /// </summary>
        /// <param name="index">추가할 인덱스</param>
        /// <param name="child">추가할 child treeNode 객체.</param>
        public void Insert( int index, ITreeNode child )
        {
            AssertChild( child );

            child.Name = StructuredTextUtil.NewName( this, child );
            child.Parent = this;

            // The index must lie between 0 and Count. Otherwise the collection throws after the
            // child has already been renamed and reparented.
            this.children.Insert( index, child );
            OnChildrenChanged( ChildrenChangedAction.Add );
        }

        /// <summary>
        /// 현재 treeNode 의 child 를 제거 합니다.
        /// </summary>
        /// <param name="child">제거 할 child treeNode 객체.</param>
        /// <returns>성공 여부</returns>
        public bool Remove( ITreeNode child )
        {
            AssertChild( child );

            bool ret = this.children.Remove( child );

            // ChildrenChanged fires only when the child was actually present. Removing an unknown
            // record returns false silently.
            if( ret == true )
                OnChildrenChanged( ChildrenChangedAction.Remove );

            return ret;
        }

        /// <summary>
        /// 입력된 treeNode 의 field index 를 리턴 합니다.
        /// </summary>
        /// <param name="child">인덱스를 확인할 child treeNode</param>
        /// <returns>입력된 node index</returns>
        public int IndexOf( ITreeNode child )
        {
            AssertChild( child );

            return this.children.IndexOf( child );
        }

        /// <summary>
        /// TreeNode 내용 복사
        /// </summary>
        /// <returns>신규생성 객체</returns>
        public ITreeNode Clone()
        {
            StructuredGroup group = new StructuredGroup( this.StructuredTextType )
            {
                IsUnlimited = IsUnlimited,
                Occurrence = Occurrence,
                IsRequired = IsRequired,
            };

            group.path = Path;
            group.name = Name;
            group.parent = Parent;
            group.expanded = IsExpanded;
            group.selected = IsSelected;

            List<ITreeNode> list = new List<ITreeNode>();
            foreach( ITreeNode node in Children )
            {
                ITreeNode clone = node.Clone();
                // Each child is cloned and attached to the new group, so the copy shares no
                // records with its source. Assigning Parent does not rebuild the clone's path,
                // because the clone is already initialized and its parent-dependent path is
                // recalculated at that point.
                clone.Parent = group;
                list.Add( clone );
            }
            // The collection is replaced wholesale, so no ChildrenChanged event fires for the
            // copied records.
            group.children = new ObservableCollection<ITreeNode>( list );

            group.OnInitializeFinished();

            return group;
        }

        #endregion

        #region Event Raising Methods

        /// <summary>
        /// ChildrenChanged 이벤트 발생.
        /// </summary>
        /// <param name="changedAction">변경액션 종류</param>
        private void OnChildrenChanged( ChildrenChangedAction changedAction )
        {
            if( this.ChildrenChanged != null )
                this.ChildrenChanged( this, new ChildrenChangedEventArgs( changedAction ) );
        }

        /// <summary>
        /// IsExpandedChanged 이벤트 발생.
        /// </summary>
        private void OnIsExpandedChanged()
        {
            if( this.IsExpandedChanged != null )
                this.IsExpandedChanged( this, EventArgs.Empty );
        }

        /// <summary>
        /// 속성변경 이벤트 발생.
        /// </summary>
        /// <param name="propertyName">속성명</param>
        private void OnPropertyChanged( string propertyName )
        {
            if( this.PropertyChanged != null )
                this.PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
        }

        #endregion

        #region Private Methods

        private static void AssertChild( ITreeNode child )
        {
            // null 참조체크.
            Assert.NotNull( child, "Child" );
            // Groups hold only StructuredRecord children. Every add, insert, remove and lookup
            // goes through this check.
            Assert.IsTrue( child is StructuredRecord, "(child is StructuredRecord)" );
        }

        #endregion

        public void OnInitializeFinished()
        {
            if( this.initialized )
                throw new InvalidOperationException( "OnInitializeFinished() called twice." );

            this.initialized = true;
        }

        #region IRepeatableNode

        public bool IsUnlimited { get; set; }
        public int Occurrence { get; set; }
        public bool IsRequired {get;set;}

        #endregion
    }
}
