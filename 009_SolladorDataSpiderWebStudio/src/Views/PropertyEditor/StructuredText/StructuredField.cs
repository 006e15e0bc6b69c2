using System;
using System.Collections.Generic;
using System.ComponentModel;

using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    /// <summary>
    /// Structured 전문에서 Field 노드를 나타내는 데이터 객체.
    /// </summary>
    public class StructuredField : ITreeNode, INotifyPropertyChanged
    {
        #region Private Fields

        private readonly StructuredTextType type;
        private string path;
        private string name;
        private ITreeNode parent;
        private bool expanded;
        private bool selected;
        private int length;
        private bool initialized;

        #endregion

        #region Constructor

        public StructuredField( StructuredTextType type )
        {
            this.type = type;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// 새 Field 노드를 만듭니다.
        /// </summary>
        /// <param name="type">노드 타입</param>
        /// <param name="parent">부모 컨테이너</param>
        /// <param name="operationMode">입출력</param>
        /// <returns>새 Field 노드</returns>
        public static StructuredField NewField( StructuredTextType type, IFieldContainer parent, OperationMode operationMode )
        {
            StructuredField field = new StructuredField( type )
            {
                Name = new NamingManager( StructuredTextUtil.GetChildNames( parent ) ).NewName( StructuredTextStrings.FieldNameDefault ),
                Parent = parent,
                StartPoint = StructuredTextUtil.GetNewStartPoint( parent ),
                DataType = DataType.String,
                Justification = Justification.Right,
                PaddingMode = PaddingMode.List,
                Padding = Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText.Padding.Space.DisplayString,
                DateFormat = DateFormatOption.Options[ 0 ],
                SignType = SignType.None,
            };

            Init( field, operationMode );

            field.OnInitializeFinished();

            return field;
        }

        /// <summary>
        /// Field Model 을 초기화합니다.
        /// </summary>
        /// <param name="field">Field</param>
        /// <param name="mode">입출력</param>
        private static void Init( StructuredField field, OperationMode mode )
        {
            // Under a FormatRoot in write mode the path stays empty. Name and Parent also skip
            // path rebuilding when the parent is a FormatRoot, so such fields never get a computed
            // path.
            field.Path = mode == OperationMode.Write && field.Parent is FormatRoot ? string.Empty : StructuredTextUtil.CreatePath( field );

            if( field.TreeType == TreeType.Format )
            {
                field.CreatedAs = CreatedAs.Format;
                // Format-tree fields and read-mode structured fields get a new 32-character hex
                // LinkId. Write-mode structured fields are constants and keep no LinkId.
                field.LinkId = Guid.NewGuid().ToString( "N" );
            }
            else
            {
                if( mode == OperationMode.Write )
                    field.CreatedAs = CreatedAs.Constant;
                else
                {
                    field.CreatedAs = CreatedAs.Structured;
                    field.LinkId = Guid.NewGuid().ToString( "N" );
                }
            }
        }

        #endregion

        #region ITreeNode Members
        public event EventHandler<ChildrenChangedEventArgs> ChildrenChanged;

        /// <summary>
        /// Field 노드가 Document 의 Expand 상태 전환시 발생
        /// </summary>
        public event EventHandler IsExpandedChanged;

        /// <summary>
        /// 속성변경시 발생
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 구조화 전문 트리 구조 타입을 가져옵니다.
        /// </summary>
        public StructuredTextType StructuredTextType { get { return this.type; } }

        /// <summary>
        /// Structured 전문 타입을 가져옵니다.
        /// </summary>
        public TreeType TreeType { get; set; }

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

                // Path is rebuilt only after OnInitializeFinished. During the object initializer
                // in NewField, Parent may not be set yet when Name is assigned, so CreatePath
                // would run against an incomplete node.
                if( this.initialized && !( Parent is FormatRoot ) )
                {
                    Path = StructuredTextUtil.CreatePath( this );
                }
            }
        }

        public string ImageUri
        {
            get { return CreatedAs == CreatedAs.Constant ? "/WebStudio.Studio;component/Images/StructuredFieldConstant_small.png" : "/WebStudio.Studio;component/Images/StructuredField_small.png"; }
        }

        /// <summary>
        /// 부모 treenode 을 설정하거나 가져옵니다.
        /// </summary>
        public ITreeNode Parent
        {
            get { return this.parent; }
            set
            {
                Assert.NotNull( value, "Parent" );
                Assert.IsTrue( value is IFieldContainer, "(parent is IFieldContainer)" );
                this.parent = value;
                // TreeType is always copied from the new parent, so a field moved between trees
                // takes the tree type of its container.
                TreeType = this.parent.TreeType;

                if( this.initialized && !( this.Parent is FormatRoot ) )
                {
                    Path = StructuredTextUtil.CreatePath( this );
                }
            }
        }

        /// <summary>
        /// 자식 treeNode 의 collection 을 가져옵니다. Field 노드는 항상 비어 있습니다.
        /// </summary>
        public IEnumerable<ITreeNode> Children { get { return emptyChildren; } }
        /// <summary>
        /// One shared empty array serves every field, because a field never has children.
        /// </summary>
        private static readonly ITreeNode[] emptyChildren = new ITreeNode[ 0 ];

        /// <summary>
        /// treeNode가 expand된 상태인지 확인하는 bool 값입니다.
        /// expanded 상태가 되면 부모 treeNode의 상태도 TRUE 로 변경됩니다.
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

                // Expanding always forces the parent open, even when this node was already
                // expanded, so expansion propagates up to the root. Collapsing never touches the
                // parent.
                if( this.expanded )
                {
                    this.Parent.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// treeNode가 선택되었는지 확인하는 bool 값입니다.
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
        /// treeNode 의 자식노드를 지정합니다.
        /// </summary>
        /// <param name="child">자식노드가 될 treeNode 를 파라메타로 받습니다.</param>
        /// <exception cref="NotSupportedException">Add를 지원하지 않음 NotSupportedException 예외 발생</exception>
        public void Add( ITreeNode child )
        {
            throw new NotSupportedException( string.Format( "Add is not supported on {0} instance.", GetType().Name ) );
        }

        /// <summary>
        /// 해당 index 에 자식노드를 추가합니다.
        /// </summary>
        /// <param name="index">추가할 index 번호입니다.</param>
        /// <param name="child">자식노드가 될 treeNode 를 파라메타로 받습니다.</param>
        /// <exception cref="NotSupportedException">Insert는 지원하지 않음 NotSupportedException 예외 발생</exception>
        public void Insert( int index, ITreeNode child )
        {
            throw new NotSupportedException( string.Format( "Insert is not supported on {0} instance.", GetType().Name ) );
        }

        /// <summary>
        /// 해당 노드를 제거합니다.
        /// </summary>
        /// <param name="child">제거할 treeNode 를 파라메타로 받습니다.</param>
        /// <exception cref="NotSupportedException">Remove는 지원하지 않음 NotSupportedException 예외 발생</exception>
        public bool Remove( ITreeNode child )
        {
            throw new NotSupportedException( string.Format( "Remove is not supported on {0} instance.", GetType().Name ) );
        }

        /// <summary>
        /// 해당 노드의 index 값을 반환합니다.
        /// </summary>
        /// <param name="child">인덱스 값을 반환받을 treeNode</param>
        /// <exception cref="NotSupportedException">IndexOf는 지원하지 않음 NotSupportedException 예외 발생</exception>
        public int IndexOf( ITreeNode child )
        {
            throw new NotSupportedException( string.Format( "IndexOf is not supported on {0} instance.", GetType().Name ) );
        }

        /// <summary>
        /// 해당 노드의 복사본 데이터를 만들어 반환합니다.
        /// </summary>
        public ITreeNode Clone()
        {
            StructuredField field = new StructuredField( this.StructuredTextType )
            {
                // ITreeNode
                TreeType = this.TreeType,

                // StructuredField
                StartPoint = StartPoint,
                DataType = this.DataType,
                Justification = this.Justification,
                PaddingMode = this.PaddingMode,
                Padding = this.Padding,
                Tag = Tag,
                Charset = Charset,
                DateFormat = DateFormat,
                Scale = Scale,
                ZoneNibble = ZoneNibble,
                SignType = this.SignType,
                PlusNibble = PlusNibble,
                MinusNibble = MinusNibble,
                CreatedAs = this.CreatedAs,
                IsRequired = IsRequired,
                LinkId = Guid.NewGuid().ToString( "N" ),
            };

            // Backing fields are written directly so the Name and Parent setters skip their path
            // rebuild and the Length setter skips ResetStartPoint on the original parent. The
            // clone keeps the source's path and start point as they are.
            field.path = Path;
            field.name = Name;
            field.parent = Parent;
            field.expanded = IsExpanded;
            field.selected = IsSelected;
            field.length = Length;

            // The clone must be marked initialized only after its state is copied. Later Name or
            // Parent changes then rebuild its path.
            field.OnInitializeFinished();

            return field;
        }
        #endregion

        #region Event Raising Methods
        /// <summary>
        /// IsExpandedChanged 이벤트 발생
        /// </summary>
        private void OnIsExpandedChanged()
        {
            if( this.IsExpandedChanged != null )
                this.IsExpandedChanged( this, EventArgs.Empty );
        }

        /// <summary>
        /// 속성변경 이벤트 발생
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged( string propertyName )
        {
            if( this.PropertyChanged != null )
                this.PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
        }
        #endregion

        public void OnInitializeFinished()
        {
            if( this.initialized )
                throw new InvalidOperationException( "OnInitializeFinished() called twice." );

            this.initialized = true;
        }

        #region IField-ish

        public int StartPoint { get; set; }
        public DataType DataType { get; set; }

        public int Length
        {
            get { return this.length; }
            set
            {
                if( this.length != value )
                {
                    this.length = value;

                    // 데이터타입, Length 가 변경되는 경우 전체 시작점에 영향이 있습니다.
                    StructuredTextUtil.ResetStartPoint( ( IFieldContainer )this.Parent );
                }
            }
        }

        public Justification Justification { get; set; }
        public PaddingMode PaddingMode { get; set; }
        public string Padding { get; set; }

        public string Tag { get; set; }
        public string Charset { get; set; }
        public string DateFormat { get; set; }
        public int Scale { get; set; }
        public string ZoneNibble { get; set; }
        public SignType SignType { get; set; }
        public string PlusNibble { get; set; }
        public string MinusNibble { get; set; }
        public CreatedAs CreatedAs { get; set; }
        public bool IsRequired { get; set; }
        public string LinkId { get; set; }

        public void Update( StructuredField src )
        {
            // From ITreeNode
            Path = src.Path;
            // Name is assigned after Path, so on an initialized field outside a FormatRoot the
            // copied path is replaced by one built from the new name.
            Name = src.Name;

            // From IField
            StartPoint = src.StartPoint;
            DataType = src.DataType;
            // Setting Length may reset start points across the whole container. StartPoint copied
            // just before can therefore be recalculated.
            Length = src.Length;
            Justification = src.Justification;
            PaddingMode = src.PaddingMode;
            Padding = src.Padding;
            Tag = src.Tag;
            Charset = src.Charset;
            DateFormat = src.DateFormat;
            Scale = src.Scale;
            ZoneNibble = src.ZoneNibble;
            SignType = src.SignType;
            PlusNibble = src.PlusNibble;
            MinusNibble = src.MinusNibble;
            IsRequired = src.IsRequired;
        }

        #endregion
    }
}
