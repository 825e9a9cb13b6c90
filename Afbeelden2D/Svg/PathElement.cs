using System;
using System.Drawing;
using System.Text;
using System.Collections.Generic;

namespace Svg {
	/// <summary>Path element of SVG documents</summary>
	public class PathElement : BaseElement {
		/// <summary>Name of "path" elements</summary>
		public const string cElemName = "path";

		/// <summary>Name of "d" attributes</summary>
		public const string cAttrNameData = "d";

		//--------------------------------------------------
		/// <summary>Shortcut to an "moveto" path data specifier</summary>
		public class MovetoSpecifier : IPathDataSpecifier {
			/// <summary>Name of this specification</summary>
			private const string cSpecName = "M";
			//-------------
			private bool mRelative;
			private float mDestinationX;
			private float mDestinationY;
			//--------------------------------------------------
			/// <summary>Whether the move is to be interpreted relative to the current position</summary>
			public bool Relative {
				get {
					return mRelative;
				}
				set {
					mRelative = value;
				}
			}
			/// <summary>X-coordinate of the move destination</summary>
			public float DestinationX {
				get {
					return mDestinationX;
				}
				set {
					mDestinationX = value;
				}
			}
			/// <summary>Y-coordinate of the move destination</summary>
			public float DestinationY {
				get {
					return mDestinationY;
				}
				set {
					mDestinationY = value;
				}
			}
			//--------------------------------------------------
			/// <summary>Constructor</summary>
			public MovetoSpecifier() { }
			/// <summary>Constructor</summary>
			/// <param name="X">X-coordinate of the move destination</param>
			/// <param name="Y">Y-coordinate of the move destination</param>
			/// <remarks>Make the move absolute</remarks>
			public MovetoSpecifier(float X, float Y) : this(X, Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="Point">Move destination</param>
			/// <remarks>Make the move absolute</remarks>
			public MovetoSpecifier(Point Point) : this(Point.X, Point.Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="Point">Move destination</param>
			/// <remarks>Make the move absolute</remarks>
			public MovetoSpecifier(PointF Point) : this(Point.X, Point.Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="X">X-coordinate of the move destination</param>
			/// <param name="Y">Y-coordinate of the move destination</param>
			/// <param name="Relative">Whether the move is to be interpreted relative to the current position</param>
			public MovetoSpecifier(float X, float Y, bool Relative) {
				mDestinationX = X;
				mDestinationY = Y;
				mRelative = Relative;
			}
			/// <summary>Constructor</summary>
			/// <param name="Point">Move destination</param>
			/// <param name="Relative">Whether the move is to be interpreted relative to the current position</param>
			public MovetoSpecifier(Point Point, bool Relative) : this(Point.X, Point.Y, Relative) { }
			/// <summary>Constructor</summary>
			/// <param name="Point">Move destination</param>
			/// <param name="Relative">Whether the move is to be interpreted relative to the current position</param>
			public MovetoSpecifier(PointF Point, bool Relative) : this(Point.X, Point.Y, Relative) { }
			/// <summary>Cloning constructor</summary>
			public MovetoSpecifier(MovetoSpecifier Attr) {
				mDestinationX = Attr.mDestinationX;
				mDestinationY = Attr.mDestinationY;
				mRelative = Attr.mRelative;
			}
			/// <summary>Clone this specifier</summary>
			public MovetoSpecifier Copy() {
				return new MovetoSpecifier(this);
			}
			//--------------------------------------------------
			/// <summary>Generate string representation</summary>
			public override string ToString() {
				string StringValue = "{0} {1},{2}";
				string Command = string.Empty;
				Command = Relative ? cSpecName.ToLower() : cSpecName.ToUpper();
				return string.Format(StringValue, Command, Common.ToScalarString(mDestinationX), Common.ToScalarString(mDestinationY));
			}
		}
		//--------------------------------------------------
		/// <summary>Shortcut to a "lineto" path data specifier</summary>
		public class LinetoSpecifier : IPathDataSpecifier {
			/// <summary>Name of this specification</summary>
			private const string cSpecName = "L";
			private const string cSpecNameHorizontal = "H";
			private const string cSpecNameVertical = "V";
			//-------------
			private bool mRelative;
			/// <summary>
			/// Both coordinates start at zero rather than null, so the parameterless constructor
			/// writes "L 0,0" until a coordinate is set to null.
			/// </summary>
			private float? mDestinationX = 0;
			private float? mDestinationY = 0;
			//--------------------------------------------------
			/// <summary>Whether the line is to be interpreted relative to the current position</summary>
			public bool Relative {
				get {
					return mRelative;
				}
				set {
					mRelative = value;
				}
			}
			/// <summary>X-coordinate of the line destination</summary>
			public float? DestinationX {
				get {
					return mDestinationX;
				}
				set {
					mDestinationX = value;
				}
			}
			/// <summary>Y-coordinate of the line destination</summary>
			public float? DestinationY {
				get {
					return mDestinationY;
				}
				set {
					mDestinationY = value;
				}
			}
			//--------------------------------------------------
			/// <summary>Constructor</summary>
			public LinetoSpecifier() { }
			/// <summary>Constructor</summary>
			/// <param name="X">X-coordinate of the line destination</param>
			/// <param name="Y">Y-coordinate of the line destination</param>
			/// <remarks>Make the line absolute</remarks>
			public LinetoSpecifier(float X, float Y) : this(X, Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="Point">Line destination</param>
			/// <remarks>Make the line absolute</remarks>
			public LinetoSpecifier(Point Point) : this(Point.X, Point.Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="Point">Line destination</param>
			/// <remarks>Make the line absolute</remarks>
			public LinetoSpecifier(PointF Point) : this(Point.X, Point.Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="X">X-coordinate of the line destination</param>
			/// <param name="Y">Y-coordinate of the line destination</param>
			/// <param name="Relative">Whether the line is to be interpreted relative to the current position</param>
			public LinetoSpecifier(float X, float Y, bool Relative) : this((float?)X, (float?)Y, Relative) { }
			/// <summary>Constructor</summary>
			/// <param name="Point">Line destination</param>
			/// <param name="Relative">Whether the line is to be interpreted relative to the current position</param>
			public LinetoSpecifier(Point Point, bool Relative) : this(Point.X, Point.Y, Relative) { }
			/// <summary>Constructor</summary>
			/// <param name="Point">Line destination</param>
			/// <param name="Relative">Whether the line is to be interpreted relative to the current position</param>
			public LinetoSpecifier(PointF Point, bool Relative) : this(Point.X, Point.Y, Relative) { }
			/// <summary>Constructor</summary>
			/// <param name="X">X-coordinate of the line destination</param>
			/// <param name="Y">Y-coordinate of the line destination</param>
			/// <remarks>Make the line absolute</remarks>
			public LinetoSpecifier(float? X, float? Y) : this(X, Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="X">X-coordinate of the line destination</param>
			/// <param name="Y">Y-coordinate of the line destination</param>
			/// <param name="Relative">Whether the line is to be interpreted relative to the current position</param>
			public LinetoSpecifier(float? X, float? Y, bool Relative) {
				mDestinationX = X;
				mDestinationY = Y;
				mRelative = Relative;
			}
			/// <summary>Cloning constructor</summary>
			public LinetoSpecifier(LinetoSpecifier Attr) {
				mDestinationX = Attr.mDestinationX;
				mDestinationY = Attr.mDestinationY;
				mRelative = Attr.mRelative;
			}
			/// <summary>Clone this specifier</summary>
			public LinetoSpecifier Copy() {
				return new LinetoSpecifier(this);
			}
			//--------------------------------------------------
			/// <summary>Generate string representation</summary>
			public override string ToString() {
				string Result = string.Empty;
				// Both coordinates null writes a relative "l 0 0" whatever Relative says, so the
				// step moves nowhere instead of writing a bare letter with no numbers.
				if (mDestinationX == null) {
					if (mDestinationY == null) {
						Result = string.Format("{0} {1} {2}", cSpecName.ToLower(), Common.ToScalarString(0), Common.ToScalarString(0));
					} else {
						string Command = cSpecNameVertical;
						Command = Relative ? Command.ToLower() : Command.ToUpper();
						Result = string.Format("{0} {1}", Command, Common.ToScalarString(mDestinationY.Value));
					}
				} else {
					// Only X present selects the horizontal form, e.g. DestinationX = 3 relative
					// writes "h 3".
					if (mDestinationY == null) {
						string Command = cSpecNameHorizontal;
						Command = Relative ? Command.ToLower() : Command.ToUpper();
						Result = string.Format("{0} {1}", Command, Common.ToScalarString(mDestinationX.Value));
					} else {
						string StringValue = "{0} {1},{2}";
						string Command = cSpecName;
						Command = Relative ? Command.ToLower() : Command.ToUpper();
						Result = string.Format(StringValue, Command, Common.ToScalarString(mDestinationX.Value), Common.ToScalarString(mDestinationY.Value));
					}
				}
				return Result;
			}
		}
		//--------------------------------------------------
		/// <summary>Shortcut to a "closepath" path data specifier</summary>
		public class ClosepathSpecifier : IPathDataSpecifier {
			/// <summary>Name of this specification</summary>
			private const string cSpecName = "Z";
			//-------------
			private bool mRelative;
			//--------------------------------------------------
			/// <summary>Whether the path is to be closed relative to the current position</summary>
			public bool Relative {
				get {
					return mRelative;
				}
				set {
					mRelative = value;
				}
			}
			//--------------------------------------------------
			/// <summary>Constructor</summary>
			public ClosepathSpecifier() { }
			/// <summary>Cloning constructor</summary>
			public ClosepathSpecifier(ClosepathSpecifier Attr) {
				mRelative = Attr.mRelative;
			}
			/// <summary>Clone this specifier</summary>
			public ClosepathSpecifier Copy() {
				return new ClosepathSpecifier(this);
			}
			//--------------------------------------------------
			/// <summary>Generate string representation</summary>
			public override string ToString() {
				// The relative flag only changes the letter's case, so "Z" and "z" both close back
				// to the start of the current subpath.
				return Relative ? cSpecName.ToLower() : cSpecName.ToUpper();
			}
		}
		//--------------------------------------------------
		/// <summary>Shortcut to a "quadratic bezier" path data specifier</summary>
		public class QuadraticBezierSpecifier : IPathDataSpecifier {
			/// <summary>Name of this specification</summary>
			private const string cSpecName = "Q";
			/// <summary>
			/// The smooth form is chosen by leaving the control point null, which the end-only
			/// constructors do.
			/// </summary>
			private const string cSpecNameSmooth = "T";
			//-------------
			private bool mRelative;
			private float mEndX;
			private float mEndY;
			private float? mControlX;
			private float? mControlY;
			//--------------------------------------------------
			/// <summary>Whether to interpret the coordinates as relative</summary>
			public bool Relative {
				get {
					return mRelative;
				}
				set {
					mRelative = value;
				}
			}
			/// <summary>X-coordinate of the end of the curve</summary>
			public float EndX {
				get {
					return mEndX;
				}
				set {
					mEndX = value;
				}
			}
			/// <summary>Y-coordinate of the end of the curve</summary>
			public float EndY {
				get {
					return mEndY;
				}
				set {
					mEndY = value;
				}
			}
			/// <summary>X-coordinate of the control point of the curve</summary>
			/// <remarks>Value may be null</remarks>
			public float? ControlX {
				get {
					return mControlX;
				}
				set {
					mControlX = value;
				}
			}
			/// <summary>Y-coordinate of the control point of the curve</summary>
			/// <remarks>Value may be null</remarks>
			public float? ControlY {
				get {
					return mControlY;
				}
				set {
					mControlY = value;
				}
			}
			//--------------------------------------------------
			/// <summary>Constructor</summary>
			public QuadraticBezierSpecifier() { }
			/// <summary>Constructor</summary>
			/// <param name="EndX">X-coordinate of the end of the curve</param>
			/// <param name="EndY">Y-coordinate of the end of the curve</param>
			/// <param name="ControlX">X-coordinate of the control point of the curve</param>
			/// <param name="ControlY">Y-coordinate of the control point of the curve</param>
			/// <remarks>Set the coordinates to be not relative</remarks>
			public QuadraticBezierSpecifier(float EndX, float EndY, float ControlX, float ControlY) : this(EndX, EndY, ControlX, ControlY, false) { }
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="Control">Control point of the curve</param>
			/// <remarks>Set the coordinates to be not relative</remarks>
			public QuadraticBezierSpecifier(Point End, Point Control) : this(End.X, End.Y, Control.X, Control.Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="Control">Control point of the curve</param>
			/// <remarks>Set the coordinates to be not relative</remarks>
			public QuadraticBezierSpecifier(PointF End, PointF Control) : this(End.X, End.Y, Control.X, Control.Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="EndX">X-coordinate of the end of the curve</param>
			/// <param name="EndY">Y-coordinate of the end of the curve</param>
			/// <param name="ControlX">X-coordinate of the control point of the curve</param>
			/// <param name="ControlY">Y-coordinate of the control point of the curve</param>
			/// <param name="Relative">Whether to interpret the coordinates as relative</param>
			public QuadraticBezierSpecifier(float EndX, float EndY, float ControlX, float ControlY, bool Relative) {
				mEndX = EndX;
				mEndY = EndY;
				mControlX = ControlX;
				mControlY = ControlY;
				mRelative = Relative;
			}
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="Control">Control point of the curve</param>
			/// <param name="Relative">Whether to interpret the coordinates as relative</param>
			public QuadraticBezierSpecifier(Point End, Point Control, bool Relative) : this(End.X, End.Y, Control.X, Control.Y, Relative) { }
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="Control">Control point of the curve</param>
			/// <param name="Relative">Whether to interpret the coordinates as relative</param>
			public QuadraticBezierSpecifier(PointF End, PointF Control, bool Relative) : this(End.X, End.Y, Control.X, Control.Y, Relative) { }
			/// <summary>Constructor</summary>
			/// <param name="EndX">X-coordinate of the end of the curve</param>
			/// <param name="EndY">Y-coordinate of the end of the curve</param>
			/// <remarks>Set the coordinates to be not relative</remarks>
			public QuadraticBezierSpecifier(float EndX, float EndY) : this(EndX, EndY, false) { }
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <remarks>Set the coordinates to be not relative</remarks>
			public QuadraticBezierSpecifier(Point End) : this(End.X, End.Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <remarks>Set the coordinates to be not relative</remarks>
			public QuadraticBezierSpecifier(PointF End) : this(End.X, End.Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="EndX">X-coordinate of the end of the curve</param>
			/// <param name="EndY">Y-coordinate of the end of the curve</param>
			/// <param name="Relative">Whether to interpret the coordinates as relative</param>
			public QuadraticBezierSpecifier(float EndX, float EndY, bool Relative) {
				mEndX = EndX;
				mEndY = EndY;
				mRelative = Relative;
			}
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="Relative">Whether to interpret the coordinates as relative</param>
			public QuadraticBezierSpecifier(Point End, bool Relative) : this(End.X, End.Y, Relative) { }
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="Relative">Whether to interpret the coordinates as relative</param>
			public QuadraticBezierSpecifier(PointF End, bool Relative) : this(End.X, End.Y, Relative) { }
			/// <summary>Cloning constructor</summary>
			public QuadraticBezierSpecifier(QuadraticBezierSpecifier Attr) {
				mEndX = Attr.mEndX;
				mEndY = Attr.mEndY;
				mControlX = Attr.mControlX;
				mControlY = Attr.mControlY;
				mRelative = Attr.mRelative;
			}
			/// <summary>Clone this specifier</summary>
			public QuadraticBezierSpecifier Copy() {
				return new QuadraticBezierSpecifier(this);
			}
			//--------------------------------------------------
			/// <summary>Generate string representation</summary>
			public override string ToString() {
				string StringValue = "{0} {1},{2}";
				string Result = string.Empty;
				// Both control coordinates must be set to write "Q"; if either is null the smooth
				// "T" form is written with the end point only.
				if (mControlX != null && mControlY != null) {
					Result = cSpecName;
					Result = Relative ? Result.ToLower() : Result.ToUpper();
					// This first pass leaves a "{0} {1},{2}" result that the next format fills
					// again, e.g. control (1,2) and end (3,4) give "Q 1,2 3,4".
					Result = string.Format(StringValue, Result, Common.ToScalarString(mControlX.Value), Common.ToScalarString(mControlY.Value));
				} else {
					Result = cSpecNameSmooth;
					Result = Relative ? Result.ToLower() : Result.ToUpper();
				}
				// In the smooth case this adds the end point to the bare letter, e.g. end (3,4)
				// gives "T 3,4".
				Result = string.Format(StringValue, Result, Common.ToScalarString(mEndX), Common.ToScalarString(mEndY));
				return Result;
			}
		}
		//--------------------------------------------------
		/// <summary>Shortcut to a "cubic bezier" path data specifier</summary>
		public class CubicBezierSpecifier : IPathDataSpecifier {
			/// <summary>Name of this specification</summary>
			private const string cSpecName = "C";
			private const string cSpecNameSmooth = "S";
			//-------------
			private bool mRelative;
			private float mEndX;
			private float mEndY;
			/// <summary>
			/// Null here selects the smooth form; the constructors that take no first control point
			/// leave these null.
			/// </summary>
			private float? mFirstControlX;
			private float? mFirstControlY;
			private float mSecondControlX;
			private float mSecondControlY;
			//--------------------------------------------------
			/// <summary>Whether to interpret the coordinates as relative</summary>
			public bool Relative {
				get {
					return mRelative;
				}
				set {
					mRelative = value;
				}
			}
			/// <summary>X-coordinate of the end of the curve</summary>
			public float EndX {
				get {
					return mEndX;
				}
				set {
					mEndX = value;
				}
			}
			/// <summary>Y-coordinate of the end of the curve</summary>
			public float EndY {
				get {
					return mEndY;
				}
				set {
					mEndY = value;
				}
			}
			/// <summary>X-coordinate of the first control point of the curve</summary>
			/// <remarks>Value may be null</remarks>
			public float? FirstControlX {
				get {
					return mFirstControlX;
				}
				set {
					mFirstControlX = value;
				}
			}
			/// <summary>Y-coordinate of the first control point of the curve</summary>
			/// <remarks>Value may be null</remarks>
			public float? FirstControlY {
				get {
					return mFirstControlY;
				}
				set {
					mFirstControlY = value;
				}
			}
			/// <summary>X-coordinate of the second control point of the curve</summary>
			public float SecondControlX {
				get {
					return mSecondControlX;
				}
				set {
					mSecondControlX = value;
				}
			}
			/// <summary>Y-coordinate of the second control point of the curve</summary>
			public float SecondControlY {
				get {
					return mSecondControlY;
				}
				set {
					mSecondControlY = value;
				}
			}
			//--------------------------------------------------
			/// <summary>Constructor</summary>
			public CubicBezierSpecifier() { }
			/// <summary>Constructor</summary>
			/// <param name="EndX">X-coordinate of the end of the curve</param>
			/// <param name="EndY">Y-coordinate of the end of the curve</param>
			/// <param name="FirstControlX">X-coordinate of the first control point of the curve</param>
			/// <param name="FirstControlY">Y-coordinate of the first control point of the curve</param>
			/// <param name="SecondControlX">X-coordinate of the second control point of the curve</param>
			/// <param name="SecondControlY">Y-coordinate of the second control point of the curve</param>
			/// <remarks>Set the coordinates to be not relative</remarks>
			public CubicBezierSpecifier(float EndX, float EndY, float FirstControlX, float FirstControlY, float SecondControlX, float SecondControlY) : this(EndX, EndY, FirstControlX, FirstControlY, SecondControlX, SecondControlY, false) { }
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="FirstControl">First control point of the curve</param>
			/// <param name="SecondControl">Second control point of the curve</param>
			/// <remarks>Set the coordinates to be not relative</remarks>
			public CubicBezierSpecifier(Point End, Point FirstControl, Point SecondControl) : this(End.X, End.Y, FirstControl.X, FirstControl.Y, SecondControl.X, SecondControl.Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="FirstControl">First control point of the curve</param>
			/// <param name="SecondControl">Second control point of the curve</param>
			/// <remarks>Set the coordinates to be not relative</remarks>
			public CubicBezierSpecifier(PointF End, PointF FirstControl, PointF SecondControl) : this(End.X, End.Y, FirstControl.X, FirstControl.Y, SecondControl.X, SecondControl.Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="EndX">X-coordinate of the end of the curve</param>
			/// <param name="EndY">Y-coordinate of the end of the curve</param>
			/// <param name="FirstControlX">X-coordinate of the first control point of the curve</param>
			/// <param name="FirstControlY">Y-coordinate of the first control point of the curve</param>
			/// <param name="SecondControlX">X-coordinate of the second control point of the curve</param>
			/// <param name="SecondControlY">Y-coordinate of the second control point of the curve</param>
			/// <param name="Relative">Whether to interpret the coordinates as relative</param>
			public CubicBezierSpecifier(float EndX, float EndY, float FirstControlX, float FirstControlY, float SecondControlX, float SecondControlY, bool Relative) {
				mEndX = EndX;
				mEndY = EndY;
				mFirstControlX = FirstControlX;
				mFirstControlY = FirstControlY;
				mSecondControlX = SecondControlX;
				mSecondControlY = SecondControlY;
				mRelative = Relative;
			}
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="FirstControl">First control point of the curve</param>
			/// <param name="SecondControl">Second control point of the curve</param>
			/// <param name="Relative">Whether to interpret the coordinates as relative</param>
			public CubicBezierSpecifier(Point End, Point FirstControl, Point SecondControl, bool Relative) : this(End.X, End.Y, FirstControl.X, FirstControl.Y, SecondControl.X, SecondControl.Y, Relative) { }
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="FirstControl">First control point of the curve</param>
			/// <param name="SecondControl">Second control point of the curve</param>
			/// <param name="Relative">Whether to interpret the coordinates as relative</param>
			public CubicBezierSpecifier(PointF End, PointF FirstControl, PointF SecondControl, bool Relative) : this(End.X, End.Y, FirstControl.X, FirstControl.Y, SecondControl.X, SecondControl.Y, Relative) { }
			/// <summary>Constructor</summary>
			/// <param name="EndX">X-coordinate of the end of the curve</param>
			/// <param name="EndY">Y-coordinate of the end of the curve</param>
			/// <param name="SecondControlX">X-coordinate of the second control point of the curve</param>
			/// <param name="SecondControlY">Y-coordinate of the second control point of the curve</param>
			/// <remarks>Set the coordinates to be not relative</remarks>
			public CubicBezierSpecifier(float EndX, float EndY, float SecondControlX, float SecondControlY) : this(EndX, EndY, SecondControlX, SecondControlY, false) { }
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="SecondControl">Second control point of the curve</param>
			/// <remarks>Set the coordinates to be not relative</remarks>
			public CubicBezierSpecifier(Point End, Point SecondControl) : this(End.X, End.Y, SecondControl.X, SecondControl.Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="SecondControl">Second control point of the curve</param>
			/// <remarks>Set the coordinates to be not relative</remarks>
			public CubicBezierSpecifier(PointF End, PointF SecondControl) : this(End.X, End.Y, SecondControl.X, SecondControl.Y, false) { }
			/// <summary>Constructor</summary>
			/// <param name="EndX">X-coordinate of the end of the curve</param>
			/// <param name="EndY">Y-coordinate of the end of the curve</param>
			/// <param name="SecondControlX">X-coordinate of the second control point of the curve</param>
			/// <param name="SecondControlY">Y-coordinate of the second control point of the curve</param>
			/// <param name="Relative">Whether to interpret the coordinates as relative</param>
			public CubicBezierSpecifier(float EndX, float EndY, float SecondControlX, float SecondControlY, bool Relative) {
				mEndX = EndX;
				mEndY = EndY;
				mSecondControlX = SecondControlX;
				mSecondControlY = SecondControlY;
				mRelative = Relative;
			}
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="SecondControl">Second control point of the curve</param>
			/// <param name="Relative">Whether to interpret the coordinates as relative</param>
			public CubicBezierSpecifier(Point End, Point SecondControl, bool Relative) : this(End.X, End.Y, SecondControl.X, SecondControl.Y, Relative) { }
			/// <summary>Constructor</summary>
			/// <param name="End">End of the curve</param>
			/// <param name="SecondControl">Second control point of the curve</param>
			/// <param name="Relative">Whether to interpret the coordinates as relative</param>
			public CubicBezierSpecifier(PointF End, PointF SecondControl, bool Relative) : this(End.X, End.Y, SecondControl.X, SecondControl.Y, Relative) { }
			/// <summary>Cloning constructor</summary>
			public CubicBezierSpecifier(CubicBezierSpecifier Attr) {
				mEndX = Attr.mEndX;
				mEndY = Attr.mEndY;
				mFirstControlX = Attr.mFirstControlX;
				mFirstControlY = Attr.mFirstControlY;
				mSecondControlX = Attr.mSecondControlX;
				mSecondControlY = Attr.mSecondControlY;
				mRelative = Attr.mRelative;
			}
			/// <summary>Clone this specifier</summary>
			public CubicBezierSpecifier Copy() {
				return new CubicBezierSpecifier(this);
			}
			//--------------------------------------------------
			/// <summary>Generate string representation</summary>
			public override string ToString() {
				string Result = string.Empty;
				// Both first-control coordinates must be set to write "C"; otherwise the smooth
				// "S" form is written and the first control point is left out.
				if (mFirstControlX != null && mFirstControlY != null) {
					Result = cSpecName;
					Result = Relative ? Result.ToLower() : Result.ToUpper();
					Result = string.Format("{0} {1},{2}", Result, Common.ToScalarString(mFirstControlX.Value), Common.ToScalarString(mFirstControlY.Value));
				} else {
					Result = cSpecNameSmooth;
					Result = Relative ? Result.ToLower() : Result.ToUpper();
				}
				// Order is second control point then end, e.g. first (1,2), second (3,4), end
				// (5,6) gives "C 1,2 3,4 5,6".
				Result = string.Format("{0} {1},{2} {3},{4}", Result, Common.ToScalarString(mSecondControlX), Common.ToScalarString(mSecondControlY), Common.ToScalarString(mEndX), Common.ToScalarString(mEndY));
				return Result;
			}
		}
		//--------------------------------------------------
		/// <summary>Shortcut to an "arc" path data specifier</summary>
		public class ArcSpecifier : IPathDataSpecifier {
			/// <summary>Name of this specification</summary>
			private const string cSpecName = "A";
			//-------------
			private bool mRelative;
			private float mEndX;
			private float mEndY;
			/// <summary>
			/// Radii default to 1 and both flags to true, so the parameterless constructor gives a
			/// large, swept unit arc ending at 0,0.
			/// </summary>
			private float mRadiusX = 1;
			private float mRadiusY = 1;
			private float mRotationX;
			private bool mLargeArcFlag = true;
			private bool mSweepFlag = true;
			//--------------------------------------------------
			/// <summary>Whether to interpret the coordinates as relative</summary>
			public bool Relative {
				get {
					return mRelative;
				}
				set {
					mRelative = value;
				}
			}
			/// <summary>X-coordinate of the end of the curve</summary>
			public float EndX {
				get {
					return mEndX;
				}
				set {
					mEndX = value;
				}
			}
			/// <summary>Y-coordinate of the end of the curve</summary>
			public float EndY {
				get {
					return mEndY;
				}
				set {
					mEndY = value;
				}
			}
			/// <summary>X-component of the radius the arc is based on</summary>
			public float RadiusX {
				get {
					return mRadiusX;
				}
				set {
					mRadiusX = value;
				}
			}
			/// <summary>Y-component of the radius the arc is based on</summary>
			public float RadiusY {
				get {
					return mRadiusY;
				}
				set {
					mRadiusY = value;
				}
			}
			/// <summary>X-rotation of the arc</summary>
			public float RotationX {
				get {
					return mRotationX;
				}
				set {
					mRotationX = value;
				}
			}
			/// <summary>Whether to create a large arc</summary>
			public bool LargeArcFlag {
				get {
					return mLargeArcFlag;
				}
				set {
					mLargeArcFlag = value;
				}
			}
			/// <summary>Whether to sweep the arc</summary>
			public bool SweepFlag {
				get {
					return mSweepFlag;
				}
				set {
					mSweepFlag = value;
				}
			}
			//--------------------------------------------------
			/// <summary>Constructor</summary>
			public ArcSpecifier() { }
			/// <summary>Constructor</summary>
			/// <param name="EndX">X-coordinate of the end of the curve</param>
			/// <param name="EndY">Y-coordinate of the end of the curve</param>
			/// <param name="RadiusX">X-component of the radius the arc is based on</param>
			/// <param name="RadiusY">Y-component of the radius the arc is based on</param>
			/// <param name="RotationX">X-rotation of the arc</param>
			/// <param name="LargeArcFlag">Whether to create a large arc</param>
			/// <param name="SweepFlag">Whether to sweep the arc</param>
			/// <remarks>Set the coordinates to be not relative</remarks>
			public ArcSpecifier(float EndX, float EndY, float RadiusX, float RadiusY, float RotationX, bool LargeArcFlag, bool SweepFlag) : this(EndX, EndY, RadiusX, RadiusY, RotationX, LargeArcFlag, SweepFlag, false) { }
			/// <summary>Constructor</summary>
			/// <param name="EndX">X-coordinate of the end of the curve</param>
			/// <param name="EndY">Y-coordinate of the end of the curve</param>
			/// <param name="RadiusX">X-component of the radius the arc is based on</param>
			/// <param name="RadiusY">Y-component of the radius the arc is based on</param>
			/// <param name="RotationX">X-rotation of the arc</param>
			/// <param name="LargeArcFlag">Whether to create a large arc</param>
			/// <param name="SweepFlag">Whether to sweep the arc</param>
			/// <param name="Relative">Whether to interpret the coordinates as relative</param>
			public ArcSpecifier(float EndX, float EndY, float RadiusX, float RadiusY, float RotationX, bool LargeArcFlag, bool SweepFlag, bool Relative) {
				mEndX = EndX;
				mEndY = EndY;
				mRadiusX = RadiusX;
				mRadiusY = RadiusY;
				mRotationX = RotationX;
				mLargeArcFlag = LargeArcFlag;
				mSweepFlag = SweepFlag;
				mRelative = Relative;
			}
			/// <summary>Cloning constructor</summary>
			public ArcSpecifier(ArcSpecifier Attr) {
				mEndX = Attr.mEndX;
				mEndY = Attr.mEndY;
				mRadiusX = Attr.mRadiusX;
				mRadiusY = Attr.mRadiusY;
				mRotationX = Attr.mRotationX;
				mLargeArcFlag = Attr.mLargeArcFlag;
				mSweepFlag = Attr.mSweepFlag;
				mRelative = Attr.mRelative;
			}
			/// <summary>Clone this specifier</summary>
			public ArcSpecifier Copy() {
				return new ArcSpecifier(this);
			}
			//--------------------------------------------------
			/// <summary>Generate string representation</summary>
			public override string ToString() {
				string StringValue = "{0} {1},{2} {3} {4} {5} {6},{7}";
				string Command = string.Empty;
				Command = cSpecName;
				Command = Relative ? Command.ToLower() : Command.ToUpper();
				// Flags are written as the digits 1 and 0, e.g. radii 5,5, rotation 0, large and
				// swept, end 10,0 gives "A 5,5 0 1 1 10,0" when the scalar and angle strings print
				// plain numbers.
				return string.Format(StringValue, Command, Common.ToScalarString(mRadiusX), Common.ToScalarString(mRadiusY), Common.ToAngleString(mRotationX), mLargeArcFlag ? "1" : "0", mSweepFlag ? "1" : "0", Common.ToScalarString(mEndX), Common.ToScalarString(mEndY));
			}
		}
		//--------------------------------------------------
		/// <summary>Interface for all path data specifiers</summary>
		public interface IPathDataSpecifier {
			/// <summary>Whether to interpreter the parameters as relative</summary>
			bool Relative {
				get;
				set;
			}
		}
		//--------------------------------------------------
		private int mUpdateSuspended = 0;
		/// <summary>
		/// Every change goes through Set, which rewrites the "d" attribute from this list while no
		/// suspension is active.
		/// </summary>
		private List<IPathDataSpecifier> mCommands = new List<IPathDataSpecifier>();
		//--------------------------------------------------
		/// <summary>Constructor</summary>
		public PathElement(SvgDocument Doc) : base(cElemName, Doc) { }
		/// <summary>Constructor</summary>
		public PathElement(SvgDocument Doc, StyleAttribute Style) : this(Doc) {
			AddAttribute(Style);
		}
		//--------------------------------------------------
		/// <summary>Convert an array of integer point specifications into path data specifications</summary>
		/// <param name="Points">Array with point specifications</param>
		public static IPathDataSpecifier[] PointsToCommands(Point[] Points) {
			// A path needs a start and at least one more point, so fewer than two points throws.
			if (Points.Length < 2) {
				throw new ArgumentException("Insufficient number of points");
			} else {
				IPathDataSpecifier[] Result = new IPathDataSpecifier[Points.Length];
				// The first point becomes an absolute move and each later point an absolute line,
				// e.g. three points give M, L, L.
				Result[0] = new MovetoSpecifier(Points[0].X, Points[0].Y);
				for (int i = 1; i < Points.Length; i++) {
					Result[i] = new LinetoSpecifier(Points[i].X, Points[i].Y);
				}
				return Result;
			}
		}
		/// <summary>Convert an array of floating point point specifications into path data specifications</summary>
		/// <param name="Points">Array with point specifications</param>
		public static IPathDataSpecifier[] PointsToCommands(PointF[] Points) {
			if (Points.Length < 2) {
				throw new ArgumentException("Insufficient number of points");
			} else {
				IPathDataSpecifier[] Result = new IPathDataSpecifier[Points.Length];
				Result[0] = new MovetoSpecifier(Points[0].X, Points[0].Y);
				for (int i = 1; i < Points.Length; i++) {
					Result[i] = new LinetoSpecifier(Points[i].X, Points[i].Y);
				}
				return Result;
			}
		}

		//--------------------------------------------------
		/// <summary>Add a path data specification</summary>
		/// <param name="Spec">Specification to add</param>
		public void Add(IPathDataSpecifier Spec) {
			if (Spec == null) {
				throw new ArgumentNullException("Argument is null");
			} else {
				mCommands.Add(Spec);
				Set();
			}
		}
		/// <summary>Add a list of path data specifications</summary>
		/// <param name="Specs">List of specifications to add</param>
		public void AddRange(IPathDataSpecifier[] Specs) {
			if (Specs == null) {
				throw new ArgumentNullException("Argument is null");
			} else {
				// Null entries are not rejected here, unlike Add; a null entry later fails when
				// the string is built.
				foreach (IPathDataSpecifier i in Specs) {
					mCommands.Add(i);
				}
				// The attribute is written once after all entries, not once per entry.
				Set();
			}
		}
		/// <summary>Removes a specification at the given position</summary>
		/// <param name="Index">Index at which to remove the specification</param>
		public void RemoveAt(int Index) {
			mCommands.RemoveAt(Index);
			Set();
		}
		/// <summary>Removes all specifications</summary>
		public void Clear() {
			mCommands.Clear();
			Set();
		}
		//--------------------------------------------------
		/// <summary>Set this element to its string representation</summary>
		private void Set() {
			// While suspended the list still changes but "d" keeps its old value until
			// ResumeUpdate brings the count back to zero.
			if (mUpdateSuspended == 0) {
				string Result = CommandsToString();
				SetAttribute(cAttrNameData, Result);
			}
		}
		//--------------------------------------------------
		/// <summary>Generate a string representation</summary>
		public string CommandsToString() {
			string Result = string.Empty;
			// Short lists use plain concatenation and longer ones a StringBuilder; both put single
			// spaces between commands and the trim drops the extra leading or trailing space.
			if (mCommands.Count < 10) {
				foreach (IPathDataSpecifier i in mCommands) {
					Result += ' ' + i.ToString();
				}
			} else {
				StringBuilder ResultBuilder = new StringBuilder();
				foreach (IPathDataSpecifier i in mCommands) {
					ResultBuilder.Append(i.ToString());
					ResultBuilder.Append(' ');
				}
				Result = ResultBuilder.ToString();
			}
			// An empty list gives an empty string, so Set writes an empty "d" attribute.
			Result = Result.Trim();
			return Result;
		}

		//--------------------------------------------------
		/// <summary>Copy path element data from another element</summary>
		/// <param name="Path">Element to copy</param>
		public void CloneData(PathElement Path) {
			// The new list holds the same specifier objects as the source, so changing one through
			// either path changes both.
			mCommands = new List<IPathDataSpecifier>(Path.mCommands);
			Set();
		}

		//--------------------------------------------------
		/// <summary>Suspend automatic update of the attribute "d"</summary>
		public void SuspendUpdate() {
			// Calls nest: each SuspendUpdate needs its own ResumeUpdate before "d" is rewritten.
			mUpdateSuspended++;
		}
		/// <summary>Resume automatic update of the attribute "d"</summary>
		public void ResumeUpdate() {
			mUpdateSuspended--;
			// Extra ResumeUpdate calls are clamped at zero so a later SuspendUpdate still
			// suspends.
			mUpdateSuspended = Math.Max(mUpdateSuspended, 0);
			// Updates run again only when the last suspension is released.
			if (mUpdateSuspended == 0) {
				Set();
			}
		}
	}
}
