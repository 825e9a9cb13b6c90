// Stand-in for SourceGrid 3 (SourceGrid3.Cells.Editors): editors that change a cell's value. A new value
// is converted to the editor's type, offered to Validating (which may refuse it), stored and reported
// through Validated. Control editors open a WinForms control over the cell: Enter or leaving it keeps
// the value (a refused value keeps the editor open on Enter), Escape drops it.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevAge.ComponentModel;
using DevAge.ComponentModel.Validator;
using DevAge.Windows.Forms;

namespace SourceGrid3.Cells.Editors
{
    public class EditorBase
    {
        private CellContext mContext;

        public EditorBase(Type ValueType)
        {
            this.ValueType = ValueType;
            Validator = new ValidatorTypeConverter(ValueType);
            EditableMode = EditableMode.Default;
            EnableEdit = true;
            NullDisplayString = "";
        }

        public event ValidatingCellEventHandler Validating;
        public event CellContextEventHandler Validated;

        public Type ValueType { get; private set; }
        public IValidator Validator { get; set; }
        public EditableMode EditableMode { get; set; }
        public bool EnableEdit { get; set; }
        public string NullDisplayString { get; set; }
        public ICollection StandardValues { get; set; }
        public bool IsEditing { get; protected set; }
        public CellContext EditCellContext { get { return mContext; } protected set { mContext = value; } }
        public ICell EditCell { get { return mContext.Cell; } }

        public virtual bool IsNullString(string p_str) { return p_str == null || p_str == NullDisplayString; }

        public virtual string ValueToDisplayString(object Waarde)
        {
            return Waarde == null ? "" : Validator.ValueToString(Waarde);
        }

        /// <summary>Converts, validates and stores a value; false when refused.</summary>
        public bool SetCellValue(CellContext Context, object Waarde)
        {
            try { Waarde = Validator.ObjectToValue(Waarde); }
            catch (DevAge.ConversionException) { return false; }
            ValidatingCellEventArgs Args = new ValidatingCellEventArgs(Context, Waarde);
            if (Validating != null) Validating(this, Args);
            if (Args.Cancel) return false;
            Context.Cell.Value = Args.NewValue;
            if (Validated != null) Validated(this, new CellContextEventArgs(Context));
            return true;
        }

        /// <summary>Opens the editor on the cell. A plain editor has no control and opens nothing.</summary>
        public virtual bool BeginEdit(CellContext Context) { return false; }
        public virtual bool EndEdit(bool Cancel) { return true; }
        public virtual void SendCharToEditor(char Teken) { }
        public virtual object GetEditedValue() { return null; }
        public virtual void SetEditValue(object editValue) { }
    }

    public abstract class EditorControlBase : EditorBase
    {
        private Control mControl;

        protected EditorControlBase(Type ValueType) : base(ValueType) { }

        protected abstract Control CreateControl();

        public Control Control
        {
            get
            {
                if (mControl == null)
                {
                    mControl = CreateControl();
                    mControl.Visible = false;
                    Koppel(mControl);
                }
                return mControl;
            }
        }

        private void Koppel(Control C)
        {
            C.KeyDown += Control_KeyDown;
            C.Leave += (s, e) => { if (IsEditing && !mControl.ContainsFocus && !EndEdit(false)) EndEdit(true); };
            foreach (Control Kind in C.Controls) Koppel(Kind);
        }

        private void Control_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { EndEdit(false); e.Handled = true; }
            else if (e.KeyCode == Keys.Escape) { EndEdit(true); e.Handled = true; }
        }

        protected virtual void OnStartingEdit(CellContext cellContext, Control editorControl) { }

        public override bool BeginEdit(CellContext Context)
        {
            if (IsEditing && !EndEdit(false)) return false;
            if (!Context.Grid.VraagBewerking(Context)) return false;
            Control C = Control;
            if (C.Parent != Context.Grid) Context.Grid.Controls.Add(C);
            EditCellContext = Context;
            IsEditing = true;
            C.Bounds = Context.Grid.GetCellRectangle(Context.Position);
            SetEditValue(Context.Cell.Value);
            C.Visible = true;
            C.BringToFront();
            C.Focus();
            OnStartingEdit(Context, C);
            Context.Grid.Stuur(Context.Cell, (k, c) => k.OnEditStarted(c, EventArgs.Empty));
            return true;
        }

        public override bool EndEdit(bool Cancel)
        {
            if (!IsEditing) return true;
            CellContext Context = EditCellContext;
            if (!Cancel)
            {
                object Waarde;
                try { Waarde = GetEditedValue(); }
                catch (DevAge.ConversionException) { return false; }
                if (!SetCellValue(Context, Waarde)) return false;
            }
            IsEditing = false;
            bool Focus = mControl.ContainsFocus;
            mControl.Visible = false;
            if (Focus) Context.Grid.Focus();
            Context.Grid.Stuur(Context.Cell, (k, c) => k.OnEditEnded(c, EventArgs.Empty));
            return true;
        }

        /// <summary>A key that started the edit becomes the first character of the text.</summary>
        public override void SendCharToEditor(char Teken)
        {
            Control C = mControl is TextBoxTypedButton ? ((TextBoxTypedButton)mControl).TextBox : mControl;
            TextBoxBase T = C as TextBoxBase;
            if (T != null && !T.ReadOnly) { T.Text = Teken.ToString(); T.SelectionStart = 1; }
            ComboBoxTyped K = C as ComboBoxTyped;
            if (K != null && !K.ReadOnlyTextBox) { K.Text = Teken.ToString(); K.SelectionStart = 1; }
        }

        /// <summary>The text, or null for the null text; typed editors get it converted on storing.</summary>
        protected object Tekstwaarde(string Tekst)
        {
            return IsNullString(Tekst) ? null : Tekst;
        }
    }

    public class TextBox : EditorControlBase
    {
        public TextBox(Type ValueType) : base(ValueType) { }
        protected override Control CreateControl() { return new TextBoxTyped { BorderStyle = BorderStyle.None }; }
        public new TextBoxTyped Control { get { return (TextBoxTyped)base.Control; } }
        public override object GetEditedValue() { return Tekstwaarde(Control.Text); }
        public override void SetEditValue(object editValue) { Control.Text = editValue as string ?? ValueToDisplayString(editValue); Control.SelectAll(); }
    }

    public class ComboBox : EditorControlBase
    {
        public ComboBox(Type ValueType) : this(ValueType, null, false) { }

        /// <summary>With StandardValuesExclusive only a value from the list can be chosen.</summary>
        public ComboBox(Type ValueType, ICollection StandardValues, bool StandardValuesExclusive) : base(ValueType)
        {
            this.StandardValues = StandardValues;
            Control.ReadOnlyTextBox = StandardValuesExclusive;
        }

        protected override Control CreateControl() { return new ComboBoxTyped(); }
        public new ComboBoxTyped Control { get { return (ComboBoxTyped)base.Control; } }
        public override object GetEditedValue() { return Tekstwaarde(Control.Text); }

        public override void SetEditValue(object editValue)
        {
            Control.Items.Clear();
            if (StandardValues != null) foreach (object Item in StandardValues) Control.Items.Add(Item);
            string Tekst = editValue as string ?? ValueToDisplayString(editValue);
            Control.SelectedIndex = Control.Items.IndexOf(Tekst);
            if (!Control.ReadOnlyTextBox) Control.Text = Tekst;
        }
    }

    public class TextBoxButton : EditorControlBase
    {
        public TextBoxButton(Type ValueType) : base(ValueType) { }
        protected override Control CreateControl() { return new TextBoxTypedButton(); }
        public new TextBoxTypedButton Control { get { return (TextBoxTypedButton)base.Control; } }
        public override object GetEditedValue() { return Tekstwaarde((string)Control.Value); }
        public override void SetEditValue(object editValue) { Control.Value = editValue as string ?? ValueToDisplayString(editValue); }
    }

    public class DateTimePicker : EditorControlBase
    {
        public DateTimePicker() : base(typeof(DateTime)) { }
        protected override Control CreateControl() { return new System.Windows.Forms.DateTimePicker { Format = DateTimePickerFormat.Short }; }
        public new System.Windows.Forms.DateTimePicker Control { get { return (System.Windows.Forms.DateTimePicker)base.Control; } }
        public override object GetEditedValue() { return Control.Value; }

        public override void SetEditValue(object editValue)
        {
            DateTime Datum = editValue is DateTime ? (DateTime)editValue : DateTime.Today;
            Control.Value = Datum < Control.MinDate ? Control.MinDate : Datum > Control.MaxDate ? Control.MaxDate : Datum;
        }
    }
}
