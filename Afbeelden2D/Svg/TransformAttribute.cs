using System;
using System.Collections.Generic;
using System.Drawing;

namespace Svg {
	/// <summary>
	/// Holds an ordered list of transform steps. The order of the list is the order in which they
	/// are written.
	/// </summary>
	public class TransformAttribute: IAttribute {
		#region Member Classes
		
		public class TranslateSpecifier: ITransformSpecifier {
			private const string cSpecName = "translate";
			
			private float? mTranslateX;
			private float? mTranslateY;
			
			/// <summary>
			/// Gets a value indicating whether this instance is empty.
			/// </summary>
			/// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
			public bool IsEmpty {
				// A translate step counts as not empty when either coordinate is set, but ToString
				// writes it only when both are set. A step with one coordinate therefore adds just
				// a separator space to the list output.
				get { return (!mTranslateX.HasValue && !mTranslateY.HasValue);}
			} // IsEmpty
			
			public float? TranslateX {
				get { return mTranslateX;}
				set { mTranslateX = value;}
			} // TranslateX
			
			public float? TranslateY {
				get { return mTranslateY;}
				set { mTranslateY = value;}
			} // TranslateY
			
			public TranslateSpecifier() {}
			
			public TranslateSpecifier(float X,float Y) : this() {
				mTranslateX = X;
				mTranslateY = Y;
			} // TranslateSpecifier
			
			public TranslateSpecifier(TranslateSpecifier Attr) {
				mTranslateX = Attr.mTranslateX;
				mTranslateY = Attr.mTranslateY;
			} // TranslateSpecifier
			
			public ITransformSpecifier Copy() {
				return new TransformAttribute.TranslateSpecifier(this);
			} // Copy
			
			public override string ToString() {
				var strFormat = "{0}({1}, {2})";
				string strRet = string.Empty;
				
				if(mTranslateX.HasValue && mTranslateY.HasValue) strRet = string.Format(strFormat,cSpecName,Common.ToLengthString((float)mTranslateX),Common.ToLengthString((float)mTranslateY));
				return strRet;
			} // ToString
		} // TranslateSpecifier

		public class ScaleSpecifier: ITransformSpecifier {
			private const string cSpecName = "scale";
			
			private float? mScaleX;
			private float? mScaleY;
			
			/// <summary>
			/// Gets a value indicating whether this instance is empty.
			/// </summary>
			/// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
			public bool IsEmpty {
				// Only the X factor decides emptiness. A Y factor without an X factor is never
				// written.
				get { return (!mScaleX.HasValue);}
			} // IsEmpty
			
			public float? ScaleX {
				get { return mScaleX;}
				set { mScaleX = value;}
			} // ScaleX
			
			public float? ScaleY {
				get { return mScaleY;}
				set { mScaleY = value;}
			} // ScaleY
			
			public ScaleSpecifier() {;}
			
			public ScaleSpecifier(float Factor) : this() {
				mScaleX = Factor;
			} // ScaleSpecifier
			
			public ScaleSpecifier(float XFactor,float YFactor) : this() {
				mScaleX = XFactor;
				mScaleY = YFactor;
			} // ScaleSpecifier
			
			public ScaleSpecifier(ScaleSpecifier Attr) {
				mScaleX = Attr.mScaleX;
				mScaleY = Attr.mScaleY;
			} // ScaleSpecifier
			
			public ITransformSpecifier Copy() {
				return new TransformAttribute.ScaleSpecifier(this);
			} // Copy
			
			public override string ToString() {
				var strFormat = "{0}({1})";
				var strFormatPair = "{0}({1}, {2})";
				string strRet = string.Empty;
				
				// With one factor, "scale(x)" is written, which applies the same factor on both
				// axes. Both factors are written with 3 decimals of precision.
				if(mScaleX.HasValue) {
					if(mScaleY.HasValue) {
						strRet = string.Format(strFormatPair,cSpecName,Common.ToScalarString((float)mScaleX,3),Common.ToScalarString((float)mScaleY,3));
					} else {
						strRet = string.Format(strFormat,cSpecName,Common.ToScalarString((float)mScaleX,3));
					} // if
				} // if
				return strRet;
			} // ToString
		} // ScaleSpecifier
		
		public class RotateSpecifier: ITransformSpecifier {
			private const string cSpecName = "rotate";
			
			private float? mAngle;
			private PointF? mCentre;
			
			/// <summary>
			/// Gets a value indicating whether this instance is empty.
			/// </summary>
			/// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
			public bool IsEmpty {
				get { return (!mAngle.HasValue);}
			} // IsEmpty
			
			public float? Angle {
				get { return mAngle;}
				set { mAngle = value;}
			} // Angle
			
			public PointF? Centre {
				get { return mCentre;}
				set { mCentre = value;}
			} // Centre
			
			public RotateSpecifier() {;}
			
			public RotateSpecifier(float Angle) : this() {
				mAngle = Angle;
			} // RotateSpecifier
			
			public RotateSpecifier(float Angle,PointF Centre) : this() {
				mAngle = Angle;
				mCentre = Centre;
			} // RotateSpecifier
			
			public RotateSpecifier(float Angle,float CentreX,float CentreY) : this(Angle,new PointF(CentreX,CentreY)) {;}
			
			public RotateSpecifier(RotateSpecifier Attr) {
				mAngle = Attr.mAngle;
				mCentre = Attr.mCentre;
			} // RotateSpecifier
			
			public ITransformSpecifier Copy() {
				return new TransformAttribute.RotateSpecifier(this);
			} // Copy
			
			public override string ToString() {
				var strFormat = "{0}({1})";
				var strFormatTriplet = "{0}({1}, {2}, {3})";
				string strRet = string.Empty;
				
				if(mAngle.HasValue) {
					// With a centre, the output is "rotate(a, cx, cy)", which rotates about that
					// point. Without one, "rotate(a)" is written.
					if(mCentre.HasValue) {
						strRet = string.Format(strFormatTriplet,cSpecName,Common.ToAngleString((float)mAngle),Common.ToLengthString(((PointF)mCentre).X),Common.ToLengthString(((PointF)mCentre).Y));
					} else {
						strRet = string.Format(strFormat,cSpecName,Common.ToAngleString((float)mAngle));
					} // if
				} // if
				return strRet;
			} // ToString
		} // RotateSpecifier
		
		public class SkewXSpecifier: ITransformSpecifier {
			private const string cSpecName = "skewX";
			
			private float? mAngle;
			
			/// <summary>
			/// Gets a value indicating whether this instance is empty.
			/// </summary>
			/// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
			public bool IsEmpty {
				get { return (!mAngle.HasValue);}
			} // IsEmpty
			
			public float? Angle {
				get { return mAngle;}
				set { mAngle = value;}
			} // Angle
			
			public SkewXSpecifier() {;}
			
			public SkewXSpecifier(float Angle) : this() {
				mAngle = Angle;
			} // SkewXSpecifier
			
			public SkewXSpecifier(SkewXSpecifier Attr) {
				mAngle = Attr.mAngle;
			} // SkewXSpecifier
			
			public ITransformSpecifier Copy() {
				return new TransformAttribute.SkewXSpecifier(this);
			} // Copy
			
			public override string ToString() {
				var strFormat = "{0}({1})";
				string strRet = string.Empty;
				
				if(mAngle.HasValue) strRet = string.Format(strFormat,cSpecName,Common.ToAngleString((float)mAngle));
				return strRet;
			} // ToString
		} // SkewXSpecifier
		
		public class SkewYSpecifier: ITransformSpecifier {
			private const string cSpecName = "skewY";
			
			private float? mAngle;
			
			/// <summary>
			/// Gets a value indicating whether this instance is empty.
			/// </summary>
			/// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
			public bool IsEmpty {
				get { return (!mAngle.HasValue);}
			} // IsEmpty
			
			public float? Angle {
				get { return mAngle;}
				set { mAngle = value;}
			} // Angle
			
			public SkewYSpecifier() {;}
			
			public SkewYSpecifier(float Angle) : this() {
				mAngle = Angle;
			} // SkewYSpecifier
			
			public SkewYSpecifier(SkewYSpecifier Attr) {
				mAngle = Attr.mAngle;
			} // SkewYSpecifier
			
			public ITransformSpecifier Copy() {
				return new TransformAttribute.SkewYSpecifier(this);
			} // Copy
			
			public override string ToString() {
				var strFormat = "{0}({1})";
				string strRet = string.Empty;
				
				if(mAngle.HasValue) strRet = string.Format(strFormat,cSpecName,Common.ToAngleString((float)mAngle));
				return strRet;
			} // ToString
		} // SkewYSpecifier
		
		public interface ITransformSpecifier {
			bool IsEmpty {
				get;
			} // IsEmpty
			ITransformSpecifier Copy();
		} // ITransformSpecifier
		
		#endregion
		#region Constants
		
		public const string cAttrName = "transform";
		
		#endregion
		#region Member Variables
		
		private List<ITransformSpecifier> mTransforms = new List<ITransformSpecifier>();
		
		#endregion
		#region Constructors/Destructor
		
		public TransformAttribute() {}
		
		public TransformAttribute(TransformAttribute Attr) {
			// Each step is copied through its own Copy method, so the two lists never share a step
			// object.
			mTransforms = new List<TransformAttribute.ITransformSpecifier>();
			foreach(ITransformSpecifier spec in Attr.mTransforms) mTransforms.Add(spec.Copy());
		} // TransformAttribute
		
		#endregion
		#region Properties
		
		public string AttrName {
			get { return cAttrName;}
		} // AttrName
		
		public bool IsEmpty {
			// Empty only means the list has no steps. A list that holds only empty steps still
			// reports non-empty, but its ToString returns an empty string.
			get { return (mTransforms.Count == 0);}
		} // IsEmpty
		
		/// <summary>
		/// Gets the number of single transformation elements in the transformation list.
		/// </summary>
		public int Count {
			get { return mTransforms.Count;}
		} // Count
		
		#endregion
		#region Other methods
		
		/// <summary>
		/// Adds a transformation element to the end of this transformation list.
		/// </summary>
		/// <param name="Spec">Transformation element to append.</param>
		public void Add(ITransformSpecifier Spec) {
			// Null is rejected here so that ToString can call IsEmpty on every entry without a
			// check.
			if(Spec == null) throw new ArgumentNullException("Argument is null");
			mTransforms.Add(Spec);
		} // Add
		
		/// <summary>
		/// Removes the transformation element at a specified index from this transformation list.
		/// </summary>
		/// <param name="Index">The index of the transformation element to remove.</param>
		public void RemoveAt(int Index) {
			mTransforms.RemoveAt(Index);
		} // RemoveAt
		
		/// <summary>
		/// Removes all transformation elements from within this transformation list.
		/// </summary>
		public void Clear() {
			mTransforms.Clear();
		} // Clear
		
		/// <summary>
		/// Creates a copy of this transform attribute object.
		/// </summary>
		/// <returns>The created copy.</returns>
		public TransformAttribute Copy() {
			return new TransformAttribute(this);
		} // Copy
		
		public override string ToString() {
			var strFormat = "{0} {1}";
			string strRet = string.Empty;
			
			foreach(ITransformSpecifier spec in mTransforms) {
				// Empty steps are skipped, and the leading space added by the format is removed by
				// Trim after the loop.
				if(!spec.IsEmpty) strRet = string.Format(strFormat,strRet,spec.ToString());
			} // foreach
			strRet = strRet.Trim();
			
			return strRet;
		} // ToString
		
		#endregion
	} // TransformAttribute
} // Svg
