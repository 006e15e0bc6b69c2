/*
 * Holds the metadata of one field in public fields, each paired with a get/set or is/set accessor
 * that reads or writes the field directly. TableInfoDialog reads the name, label, data type, size
 * values, flags and reference targets to build one grid row per field. It also keys fields by
 * their upper-cased name.
 */
namespace ZalleNor.SalesforceWebAssistant.Common
{
	/// <summary>
	/// A plain mutable holder with no checks. Until a setter runs, numbers read 0, flags read
	/// false, and strings and arrays read null.
	/// </summary>
	public class FieldStructureWrapper
	{

        public int byteLength;
        public int digits;
        public string label;
        public int length;
        /// <summary>
        /// TableInfoDialog upper-cases this value as a dictionary key. Two names that differ only
        /// in case would make Dictionary.Add throw there, and a null name would throw on ToUpper.
        /// </summary>
        public string name;
        /// <summary>
        /// Used with scale for DOUBLE, PERCENT and CURRENCY. For example, precision 18 and scale 2
        /// are shown as "16,2": digits before the point, then digits after it.
        /// </summary>
        public int precision;

        /// <summary>
        /// Null means the field refers to nothing, and the dialog shows "-". Otherwise the entries
        /// are joined with ", ".
        /// </summary>
        public string[] referenceTos;

        public int scale;
        /// <summary>
        /// The dialog upper-cases this before comparing it with DATE, INT, DOUBLE and so on, so
        /// case does not matter. A null here would throw there.
        /// </summary>
        public string dataType;
        public bool fieldIsAutoNumber;
        public bool fieldIsCreateable;
        public bool fieldIsCustom;
        public bool fieldIsDefaultedOnCreate;
        public bool fieldIsFilterable;
        public bool fieldIsNillable;
        public bool fieldIsRestrictedPicklist;
        public bool fieldIsUpdateable;
        public bool fieldIsExternalId;
        public string relationshipName;

		public int getByteLength() {
			return byteLength;
		}

		public void setByteLength(int byteLength) {
			this.byteLength = byteLength;
		}

		public int getDigits() {
			return digits;
		}

		public void setDigits(int digits) {
			this.digits = digits;
		}
        
		public bool isFieldIsAutoNumber() {
			return fieldIsAutoNumber;
		}

		public void setFieldIsAutoNumber(bool fieldIsAutoNumber) {
			this.fieldIsAutoNumber = fieldIsAutoNumber;
		}

		public bool isFieldIsCreateable() {
			return fieldIsCreateable;
		}

		public void setFieldIsCreateable(bool fieldIsCreateable) {
			this.fieldIsCreateable = fieldIsCreateable;
		}

		public bool isFieldIsCustom() {
			return fieldIsCustom;
		}

		public void setFieldIsCustom(bool fieldIsCustom)
        {
			this.fieldIsCustom = fieldIsCustom;
		}

		public bool isFieldIsDefaultedOnCreate() {
			return fieldIsDefaultedOnCreate;
		}

		public void setFieldIsDefaultedOnCreate(bool fieldIsDefaultedOnCreate) {
			this.fieldIsDefaultedOnCreate = fieldIsDefaultedOnCreate;
		}

		public bool isFieldIsFilterable() {
			return fieldIsFilterable;
		}

		public void setFieldIsFilterable(bool fieldIsFilterable) {
			this.fieldIsFilterable = fieldIsFilterable;
		}

		public bool isFieldIsNillable() {
			return fieldIsNillable;
		}

		public void setFieldIsNillable(bool fieldIsNillable) {
			this.fieldIsNillable = fieldIsNillable;
		}

		public bool isFieldIsRestrictedPicklist() {
			return fieldIsRestrictedPicklist;
		}

		public void setFieldIsRestrictedPicklist(bool fieldIsRestrictedPicklist) {
			this.fieldIsRestrictedPicklist = fieldIsRestrictedPicklist;
		}


		public bool isFieldIsUpdateable() {
			return fieldIsUpdateable;
		}

		public void setFieldIsUpdateable(bool fieldIsUpdateable) {
			this.fieldIsUpdateable = fieldIsUpdateable;
		}
        
		public string getDataType() {
			return dataType;
		}

		public void setDataType(string dataType)
        {
			this.dataType = dataType;
		}

		public string getLabel() {
			return label;
		}

		public void setLabel(string label) {
			this.label = label;
		}

		public int getLength() {
			return length;
		}

		public void setLength(int length) {
			this.length = length;
		}

		public string getName() {
			return name;
		}

		public void setName(string name) {
			this.name = name;
		}

		public int getPrecision() {
			return precision;
		}

		public void setPrecision(int precision) {
			this.precision = precision;
		}

		/// <summary>
		/// Returns the stored array itself, not a copy, so changes made by a caller show through
		/// here.
		/// </summary>
		public string[] getReferenceTos() {
			return referenceTos;
		}

		public void setReferenceTos(string[] referenceTos) {
			this.referenceTos = referenceTos;
		}

		public int getScale() {
			return scale;
		}

		public void setScale(int scale) {
			this.scale = scale;
		}

		public bool isFieldIsExternalId() {
			return fieldIsExternalId;
		}

		public void setFieldIsExternalId(bool fieldIsExternalId) {
			this.fieldIsExternalId = fieldIsExternalId;
		}

		public string getRelationshipName() {
			return relationshipName;
		}

		public void setRelationshipName(string relationshipName) {
			this.relationshipName = relationshipName;
		}
	}
}
