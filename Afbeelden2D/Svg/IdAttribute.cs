using System;

namespace Svg {
	public class IdAttribute: IAttribute {
		#region Member variables
		
		public const string cAttrName = "id";
		
		private string mId;
		
		#endregion
		#region Static Methods
		
		/// <summary>
		/// Creates a string representation of the specified identifier
		/// to refer to it from within another attribute value.
		/// </summary>
		/// <param name="Id">Identifier to use in the reference.</param>
		/// <returns>String representation of the reference.</returns>
		public static string ToRefId(string Id) {
			string strRet = string.Empty;
		    // Null or empty ids give an empty string rather than "url(#)". Style output only calls
		    // this for non-empty values.
		    if(!string.IsNullOrEmpty(Id)) strRet = string.Format("url(#{0})",Id);
			return strRet;
		} // ToRefId
		
		#endregion
		#region Constructors/Destructor

		public IdAttribute() {
			;
		} // IdAttribute
		
		public IdAttribute(string Id) : this() {
			// The constructor rejects null or empty ids, but the Id setter and the copy
			// constructor accept them.
			if(string.IsNullOrEmpty(Id)) throw new ArgumentException("Invalid argument");
			mId = Id;
		} // IdAttribute
		
		public IdAttribute(IdAttribute IdAttr) {
			mId = IdAttr.mId;
		} // IdAttribute
		
		#endregion
		#region Properties
		
		public string AttrName {
			get { return cAttrName;}
		} // AttrName
		
		public bool IsEmpty {
			get { return string.IsNullOrEmpty(mId);}
		} // IsEmpty
		
		/// <summary>
		/// Gets or sets the value of the id attribute.
		/// </summary>
		public string Id {
			get { return mId;}
			set { mId = value;}
		} // Id
		
		#endregion
		#region Other methods
		
		/// <summary>
		/// Creates a copy of this id attribute.
		/// </summary>
		/// <returns>The created copy.</returns>
		public IdAttribute Copy() {
			return new IdAttribute(this);
		} // Copy
		
		/// <summary>
		/// Retrieves a string representation of this object conforming to this attribute/property's SVG namesake.
		/// </summary>
		/// <returns>String conforming to the respective SVG specification.</returns>
		public override string ToString() {
			string strRet = string.Empty;
		    if(!string.IsNullOrEmpty(mId)) strRet = mId;
			return strRet;
		} // ToString
		
		/// <summary>
		/// Returns a string representation of a reference to this id attribute.
		/// </summary>
		/// <returns>String representation of the reference.</returns>
		public string ToRefId() {
			return ToRefId(mId);
		} // ToRefId
		
		#endregion
	} // IdAttribute
} // Svg
