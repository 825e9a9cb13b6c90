/*
 * Builds an in-memory description of a database schema. A DhDbDataModel holds an ordered list of
 * DhDbTabel objects, and each DhDbTabel holds an ordered list of DhDbVeld column descriptions.
 * Each column description has a DbType, a primary-key flag, a nullability flag and an optional
 * SqlDbType override. The only way to get a DhDbDataModel is the static MaakHdhDatamodel, which
 * creates an empty model and then alternates MaakTabel and MaakVeld calls, so each field lands in
 * the table created just before it. Table and field names are the ToString() of enum members,
 * which yields the member name. IsCompatible compares two field descriptions without looking at
 * their names.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ValleZa
{

    /// <summary>
    /// Describes one table by name and its ordered fields; it does no checking, so duplicate field
    /// names or a null Naam are stored as given.
    /// </summary>
    public class DhDbTabel
    {
        #region 1. Members
        public string Naam;
        #endregion

        #region 2. Properties
        /// <summary>
        /// Initialised at construction so Add can be called right away; the list order is the order
        /// in which MaakVeld added the fields, which follows the call order in MaakHdhDatamodel.
        /// </summary>
        public List<DhDbVeld> Velden = new List<DhDbVeld>();
        #endregion

        #region 3. Constructors
        /// <summary>
        /// Leaves Naam null; the caller must set it before the name is used.
        /// </summary>
        public DhDbTabel() { }

        public DhDbTabel(string Naam)
        {
            this.Naam = Naam;
        }
        #endregion
    }

    /// <summary>
    /// Describes one column by name, DbType, key flag and nullability, plus a SqlDbType that the
    /// five-argument constructor sets only to NText.
    /// </summary>
    public class DhDbVeld
    {
        #region 1. Members
        public string Naam;
        public DbType DataType;
        /// <summary>
        /// Several fields in one table may have this set; in the model built by MaakHdhDatamodel,
        /// AlgObject has both Id and Tid flagged, so the key is made of both.
        /// </summary>
        public bool PrimaryKey;
        public bool IsNullable;
        /// <summary>
        /// Tells whether SsceDataType holds a real value; read this flag rather than testing
        /// SsceDataType, since the default there is not a named SqlDbType member.
        /// </summary>
        public bool HeeftSsceDataType;
        /// <summary>
        /// Int32.MaxValue cast to SqlDbType is a value no SqlDbType member has, so a field created
        /// without the NText option carries this out-of-range value while HeeftSsceDataType stays
        /// false.
        /// </summary>
        public SqlDbType SsceDataType = (SqlDbType)Int32.MaxValue;
        #endregion

        #region 2. Constructors
        /// <summary>
        /// Leaves every field at its default: Naam null, both flags false and no SqlDbType
        /// override.
        /// </summary>
        public DhDbVeld() { }

        /// <summary>
        /// Sets only name and type; PrimaryKey, IsNullable and HeeftSsceDataType stay false.
        /// </summary>
        public DhDbVeld(string Naam, DbType DataType)
        {
            this.Naam = Naam;
            this.DataType = DataType;
        }

        /// <summary>
        /// The last argument turns on the SqlDbType override; when it is false the override fields
        /// keep their defaults, so the result matches the two-argument constructor plus the two
        /// flags.
        /// </summary>
        public DhDbVeld(string Naam, DbType DataType, bool PrimaryKey, bool IsNullable, bool MaakSsceNtextVeld)
        {
            this.Naam = Naam;
            this.DataType = DataType;
            this.PrimaryKey = PrimaryKey;
            this.IsNullable = IsNullable;

            // Only NText can be chosen this way; in MaakHdhDatamodel this applies to
            // AlgObject.FlexData and to Eigenschap Bereik, FlexData and MeetFlexData, each a
            // nullable String.
            if (MaakSsceNtextVeld)
            {
                HeeftSsceDataType = true;
                SsceDataType = SqlDbType.NText;
            }
        }
        #endregion

        #region 4. Openbare methodes
        /// <summary>
        /// Returns true when DataType, PrimaryKey and IsNullable are all equal. Naam,
        /// HeeftSsceDataType and SsceDataType are not compared, so fields with different names, or
        /// where only one has the NText override, still count as compatible. A null Veld throws
        /// NullReferenceException when its members are read.
        /// </summary>
        public bool IsCompatible(DhDbVeld Veld)
        {
            return (DataType == Veld.DataType && PrimaryKey == Veld.PrimaryKey && IsNullable == Veld.IsNullable);
        }
        #endregion
    }

    public class DhDbDataModel
    {
        #region 2. Properties
        /// <summary>
        /// Public field, so callers can add, remove or reorder tables after construction;
        /// MaakHdhDatamodel fills it in alphabetical order of table name, from AlgObject to
        /// VolgNrAdmin.
        /// </summary>
        public List<DhDbTabel> Tabellen = new List<DhDbTabel>();
        #endregion

        #region 3. Constructors
        /// <summary>
        /// Private so a model can only be obtained from MaakHdhDatamodel with its tables filled in.
        /// </summary>
        private DhDbDataModel() { }

        /// <summary>
        /// Builds a new model with 19 tables on every call, so a caller that changes the returned
        /// lists does not affect later calls. Each MaakVeld call takes name, DbType, PrimaryKey,
        /// IsNullable and the NText option in that order, then the table. Swapping two of the
        /// boolean arguments still compiles and silently changes the schema.
        /// </summary>
        public static DhDbDataModel MaakHdhDatamodel()
        {
            DhDbDataModel DataModel = new DhDbDataModel();

            // Reused for every table: each MaakTabel call replaces it, so MaakVeld calls must come
            // after the MaakTabel of their table and before the next one.
            DhDbTabel Tabel;
            Tabel = MaakTabel(DhDbTabellen.AlgObject.ToString(), DataModel);
            // Id and Tid both carry the primary-key flag, so an AlgObject row is keyed by the
            // pair; Fid and Pid are required Guids without the flag.
            MaakVeld(DhDbTabelAlgObject.Id.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.Tid.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.Fid.ToString(), DbType.Guid, false, false, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.Pid.ToString(), DbType.Guid, false, false, false, Tabel);
            // VolgNr is Int32 here but Int16 in Item; VolgNrAdmin uses the same widths in
            // VolgNrHwmAlgObject (Int32) and VolgNrHwmItem (Int16).
            MaakVeld(DhDbTabelAlgObject.VolgNr.ToString(), DbType.Int32, false, true, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.KlasseId.ToString(), DbType.Guid, false, false, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.Naam.ToString(), DbType.String, false, false, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.Synoniemen.ToString(), DbType.String, false, true, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.AlgObjectType.ToString(), DbType.Byte, false, false, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.Populariteit.ToString(), DbType.Byte, false, false, false, Tabel);
            // The fifth argument true makes this one of the four fields with the NText override.
            MaakVeld(DhDbTabelAlgObject.FlexData.ToString(), DbType.String, false, true, true, Tabel);
            // Each reference column here appears twice, once ending in Id or Xid and once in Tid
            // or XFid, all nullable Guids without the key flag.
            MaakVeld(DhDbTabelAlgObject.BoomouderAlgObjectId.ToString(), DbType.Guid, false, true, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.DefinitieBouwobjectId.ToString(), DbType.Guid, false, true, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.DefinitieBouwobjectXid.ToString(), DbType.Guid, false, true, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.KnijpObjectId.ToString(), DbType.Guid, false, true, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.BoomouderAlgObjectTid.ToString(), DbType.Guid, false, true, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.DefinitieBouwobjectTid.ToString(), DbType.Guid, false, true, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.DefinitieBouwobjectXFid.ToString(), DbType.Guid, false, true, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.KnijpObjectTid.ToString(), DbType.Guid, false, true, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.BCB.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.CYLEBEX.ToString(), DbType.Boolean, false, false, false, Tabel);
            // Only the CYLEBEX date, user and remark columns are nullable; the two Boolean flags
            // before them are required.
            MaakVeld(DhDbTabelAlgObject.CYLEBEX_datum.ToString(), DbType.DateTime, false, true, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.CYLEBEX_gebruiker.ToString(), DbType.String, false, true, false, Tabel);
            MaakVeld(DhDbTabelAlgObject.CYLEBEX_opmerking.ToString(), DbType.String, false, true, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.AlgObjectCluster.ToString(), DataModel);
            MaakVeld(DhDbTabelAlgObjectCluster.Id.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelAlgObjectCluster.Naam.ToString(), DbType.String, false, false, false, Tabel);
            MaakVeld(DhDbTabelAlgObjectCluster.AlgObjectClusterType.ToString(), DbType.Byte, false, false, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.AlgObjectClusterRelatie.ToString(), DataModel);
            // Both columns are flagged as key and neither may be null, so the pair of cluster and
            // object forms the key.
            MaakVeld(DhDbTabelAlgObjectClusterRelatie.AlgObjectClusterId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelAlgObjectClusterRelatie.AlgObjectId.ToString(), DbType.Guid, true, false, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.Configuratie.ToString(), DataModel);
            // Naam is the only key column and Waarde is required, so every configuration row needs
            // both.
            MaakVeld(DhDbTabelConfiguratie.Naam.ToString(), DbType.String, true, false, false, Tabel);
            MaakVeld(DhDbTabelConfiguratie.Waarde.ToString(), DbType.String, false, false, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.DeelobjectItemRelatie.ToString(), DataModel);
            MaakVeld(DhDbTabelDeelobjectItemRelatie.BouwobjectId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelDeelobjectItemRelatie.DeelobjectItemId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelDeelobjectItemRelatie.BronBouwobjectId.ToString(), DbType.Guid, false, true, false, Tabel);
            MaakVeld(DhDbTabelDeelobjectItemRelatie.BronDeelobjectItemId.ToString(), DbType.Guid, false, true, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.DeelobjectRelatie.ToString(), DataModel);
            // All five columns are key columns and none is nullable, mixing Id and Tid forms of
            // the same references.
            MaakVeld(DhDbTabelDeelobjectRelatie.BouwobjectId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelDeelobjectRelatie.DeelobjectItemId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelDeelobjectRelatie.DeelobjectId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelDeelobjectRelatie.BouwobjectTid.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelDeelobjectRelatie.DeelobjectTid.ToString(), DbType.Guid, true, false, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.Eigenschap.ToString(), DataModel);
            MaakVeld(DhDbTabelEigenschap.AlgObjectId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelEigenschap.EigenschapItemId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelEigenschap.AlgObjectTid.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelEigenschap.EigenschapItemTid.ToString(), DbType.Guid, true, false, false, Tabel);
            // Waarde is nullable, while the six Boolean flags after it are required.
            MaakVeld(DhDbTabelEigenschap.Waarde.ToString(), DbType.String, false, true, false, Tabel);
            MaakVeld(DhDbTabelEigenschap.WaardeStatusLow.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelEigenschap.WaardeStatusHigh.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelEigenschap.Zoekbaar.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelEigenschap.AltijdTonen.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelEigenschap.VerplichteInvoer.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelEigenschap.DynBereikStatus.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelEigenschap.Bereik.ToString(), DbType.String, false, true, true, Tabel);
            MaakVeld(DhDbTabelEigenschap.FlexData.ToString(), DbType.String, false, true, true, Tabel);
            MaakVeld(DhDbTabelEigenschap.MeetFlexData.ToString(), DbType.String, false, true, true, Tabel);
            // Classificaties is the only Binary field in the model.
            MaakVeld(DhDbTabelEigenschap.Classificaties.ToString(), DbType.Binary, false, true, false, Tabel);
            MaakVeld(DhDbTabelEigenschap.Toelichting.ToString(), DbType.String, false, true, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.HealthCheck.ToString(), DataModel);
            // StartTijd and EindTijd use DbType.Object rather than DateTime; only EindTijd may be
            // null.
            MaakVeld(DhDbTabelHealthCheck.Nummer.ToString(), DbType.Int32, true, false, false, Tabel);
            MaakVeld(DhDbTabelHealthCheck.StartTijd.ToString(), DbType.Object, false, false, false, Tabel);
            MaakVeld(DhDbTabelHealthCheck.EindTijd.ToString(), DbType.Object, false, true, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.HealthCheckTest.ToString(), DataModel);
            // HealthCheckNr and TestNr together form the key, so the same TestNr can occur under
            // different health check numbers.
            MaakVeld(DhDbTabelHealthCheckTest.HealthCheckNr.ToString(), DbType.Int32, true, false, false, Tabel);
            MaakVeld(DhDbTabelHealthCheckTest.TestNr.ToString(), DbType.Int32, true, false, false, Tabel);
            MaakVeld(DhDbTabelHealthCheckTest.Naam.ToString(), DbType.String, false, false, false, Tabel);
            MaakVeld(DhDbTabelHealthCheckTest.Resultaat.ToString(), DbType.Int32, false, false, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.Item.ToString(), DataModel);
            // Item has the same Id, Tid, Fid and Pid layout and key flags as AlgObject, but its
            // VolgNr is Int16.
            MaakVeld(DhDbTabelItem.Id.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelItem.Tid.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelItem.Fid.ToString(), DbType.Guid, false, false, false, Tabel);
            MaakVeld(DhDbTabelItem.Pid.ToString(), DbType.Guid, false, false, false, Tabel);
            MaakVeld(DhDbTabelItem.VolgNr.ToString(), DbType.Int16, false, true, false, Tabel);
            MaakVeld(DhDbTabelItem.ItemType.ToString(), DbType.Byte, false, false, false, Tabel);
            MaakVeld(DhDbTabelItem.Naam.ToString(), DbType.String, false, false, false, Tabel);
            MaakVeld(DhDbTabelItem.Synoniemen.ToString(), DbType.String, false, true, false, Tabel);
            MaakVeld(DhDbTabelItem.WaardeType.ToString(), DbType.Byte, false, false, false, Tabel);
            MaakVeld(DhDbTabelItem.KlasseId.ToString(), DbType.Guid, false, false, false, Tabel);
            MaakVeld(DhDbTabelItem.IsSpeciaal.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelItem.ZoekbaarOverrulebaar.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelItem.VerplichtOverrulebaar.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelItem.Eenheid.ToString(), DbType.String, false, true, false, Tabel);
            MaakVeld(DhDbTabelItem.VerkorteNaam.ToString(), DbType.String, false, true, false, Tabel);
            MaakVeld(DhDbTabelItem.Toelichting.ToString(), DbType.String, false, true, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.ItemMapping.ToString(), DataModel);
            // All four columns are key columns, so a mapping row is identified by both object and
            // property ids on each side.
            MaakVeld(DhDbTabelItemMapping.HoofdAlgObjectId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelItemMapping.HoofdEigenschapItemId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelItemMapping.MapAlgObjectId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelItemMapping.MapEigenschapItemId.ToString(), DbType.Guid, true, false, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.Klasse.ToString(), DataModel);
            MaakVeld(DhDbTabelKlasse.Id.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelKlasse.Naam.ToString(), DbType.String, false, false, false, Tabel);
            MaakVeld(DhDbTabelKlasse.KlasseType.ToString(), DbType.Byte, false, false, false, Tabel);
            MaakVeld(DhDbTabelKlasse.DeelobjectType.ToString(), DbType.Byte, false, false, false, Tabel);
            MaakVeld(DhDbTabelKlasse.BouwobjectKlasseId.ToString(), DbType.Guid, false, true, false, Tabel);
            MaakVeld(DhDbTabelKlasse.DeelobjectItemId.ToString(), DbType.Guid, false, true, false, Tabel);
            MaakVeld(DhDbTabelKlasse.Afkorting.ToString(), DbType.String, false, false, false, Tabel);
            // The three Bot-related byte columns are nullable, while Afkorting just above is
            // required.
            MaakVeld(DhDbTabelKlasse.BotZoekVerwerkVolgNr.ToString(), DbType.Byte, false, true, false, Tabel);
            MaakVeld(DhDbTabelKlasse.VolgNrTonenInBot.ToString(), DbType.Byte, false, true, false, Tabel);
            MaakVeld(DhDbTabelKlasse.ItemIdVolgNrInBot.ToString(), DbType.Byte, false, true, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.NlsfbIcode.ToString(), DataModel);
            MaakVeld(DhDbTabelNlsfbIcode.AlgObjectId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelNlsfbIcode.AlgObjectFid.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelNlsfbIcode.Pid.ToString(), DbType.Guid, true, false, false, Tabel);
            // NlsfbIcode is an Int16 key column next to three Guid keys, so four columns make up
            // the key.
            MaakVeld(DhDbTabelNlsfbIcode.NlsfbIcode.ToString(), DbType.Int16, true, false, false, Tabel);
            MaakVeld(DhDbTabelNlsfbIcode.VanBereik.ToString(), DbType.Boolean, false, false, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.ObjectMapping.ToString(), DataModel);
            // Same as ItemMapping without MapEigenschapItemId, giving a three-column key.
            MaakVeld(DhDbTabelObjectMapping.HoofdAlgObjectId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelObjectMapping.HoofdEigenschapItemId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelObjectMapping.MapAlgObjectId.ToString(), DbType.Guid, true, false, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.OpbouwItemRelatie.ToString(), DataModel);
            MaakVeld(DhDbTabelOpbouwItemRelatie.BovenObjectId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwItemRelatie.OpbouwItemId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwItemRelatie.BovenObjectTid.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwItemRelatie.OpbouwItemTid.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwItemRelatie.PresentatieVolgnummer.ToString(), DbType.Byte, false, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwItemRelatie.VerplichtBijSamenstellen.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwItemRelatie.Vastgelegd.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwItemRelatie.MeerMag.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwItemRelatie.Verborgen.ToString(), DbType.Boolean, false, false, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.OpbouwRelatie.ToString(), DataModel);
            MaakVeld(DhDbTabelOpbouwRelatie.BovenObjectId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwRelatie.OpbouwItemId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwRelatie.OnderBouwobjectId.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwRelatie.BovenObjectTid.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwRelatie.OpbouwItemTid.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwRelatie.OnderBouwobjectTid.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwRelatie.IsDefault.ToString(), DbType.Boolean, false, false, false, Tabel);
            MaakVeld(DhDbTabelOpbouwRelatie.VolgordeNr.ToString(), DbType.Int16, false, false, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.Partitie.ToString(), DataModel);
            // Pid is the sole key; all Pw columns are required, including PwTimeStamp as DateTime.
            MaakVeld(DhDbTabelPartitie.Pid.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelPartitie.Naam.ToString(), DbType.String, false, false, false, Tabel);
            MaakVeld(DhDbTabelPartitie.ModusEncoding.ToString(), DbType.Int16, false, false, false, Tabel);
            MaakVeld(DhDbTabelPartitie.Modus.ToString(), DbType.String, false, false, false, Tabel);
            MaakVeld(DhDbTabelPartitie.PwGroep.ToString(), DbType.Byte, false, false, false, Tabel);
            MaakVeld(DhDbTabelPartitie.PwSessieId.ToString(), DbType.Guid, false, false, false, Tabel);
            MaakVeld(DhDbTabelPartitie.PwPrioriteit.ToString(), DbType.Byte, false, false, false, Tabel);
            MaakVeld(DhDbTabelPartitie.PwUserName.ToString(), DbType.String, false, false, false, Tabel);
            MaakVeld(DhDbTabelPartitie.PwServerName.ToString(), DbType.String, false, false, false, Tabel);
            MaakVeld(DhDbTabelPartitie.PwTimeStamp.ToString(), DbType.DateTime, false, false, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.Slot.ToString(), DataModel);
            MaakVeld(DhDbTabelSlot.Id.ToString(), DbType.Int32, true, false, false, Tabel);
            // Waarde uses DbType.Object under an Int32 key.
            MaakVeld(DhDbTabelSlot.Waarde.ToString(), DbType.Object, false, false, false, Tabel);

            Tabel = MaakTabel(DhDbTabellen.VolgNrAdmin.ToString(), DataModel);
            MaakVeld(DhDbTabelVolgNrAdmin.Pid.ToString(), DbType.Guid, true, false, false, Tabel);
            MaakVeld(DhDbTabelVolgNrAdmin.VolgNrHwmAlgObject.ToString(), DbType.Int32, false, false, false, Tabel);
            MaakVeld(DhDbTabelVolgNrAdmin.VolgNrHwmItem.ToString(), DbType.Int16, false, false, false, Tabel);
            MaakVeld(DhDbTabelVolgNrAdmin.VolgNrLock.ToString(), DbType.Boolean, false, false, false, Tabel);

            return DataModel;
        }
        #endregion

        #region 4. Private methodes
        /// <summary>
        /// Creates the table, appends it to the model's list and returns it so the caller can add
        /// fields. The table is in the model before it has fields, and a repeated name adds a
        /// second table rather than replacing the first.
        /// </summary>
        private static DhDbTabel MaakTabel(string Naam, DhDbDataModel DataModel)
        {
            DhDbTabel Tabel = new DhDbTabel(Naam);
            DataModel.Tabellen.Add(Tabel);

            return Tabel;
        }

        /// <summary>
        /// Appends a new field to the end of Tabel.Velden, so the call order fixes the field order;
        /// no duplicate-name check is made.
        /// </summary>
        private static void MaakVeld(string Naam, DbType DataType, bool PrimaryKey, bool IsNullable, bool MaakSsceNtextVeld, DhDbTabel Tabel)
        {
            DhDbVeld Veld = new DhDbVeld(Naam, DataType, PrimaryKey, IsNullable, MaakSsceNtextVeld);
            Tabel.Velden.Add(Veld);
        }
        #endregion
    }
}
