/*
 * Declares the Guid-tagged interfaces for the reference tables. Each table pairs a database
 * interface, offering a path setter, a lookup by code and a GetFirst/GetNext cursor, with a record
 * interface of mostly string properties. The lookups return concrete classes from DhAppDhInfoLos
 * rather than the record interfaces, while the cursor methods return the record interfaces.
 */
using System;
using System.Runtime.InteropServices;

namespace IDhAppDhInfoLos
{
    #region Bouwdelen interfaces
    [Guid("D30C66F9-15CE-4F6D-9099-36A5BEF2EA8F")]
    public interface IDhBouwdelenDbInfo
    {
        void ZetDatabasePad(string DatabasePad);
        DhAppDhInfoLos.DhBouwdeelInfo GeefBouwdelenInfo(string Code);
        IDhBouwdeelInfo GetFirst();
        IDhBouwdeelInfo GetNext();
    }

    [Guid("387EAFFC-4E06-4433-910A-11B41523F2DA")]
    public interface IDhBouwdeelInfo
    {
        string Omschrijving { get; set; }
        string BouwdeelId { get; set; }
        string CadCode { get; set; }
        string Afbeeldstijl { get; set; }
    }
    #endregion

    #region Sferen interfaces
    [Guid("7EF099A1-6955-446A-81F0-FDB61C98EBF5")]
    public interface IDhSferenDbInfo
    {
        void ZetDatabasePad(string DatabasePad);
        DhAppDhInfoLos.DhSfeerInfo GeefSferenInfo(string Code);
        IDhSfeerInfo GetFirst();
        IDhSfeerInfo GetNext();
    }

    [Guid("32C21074-16DF-4942-AF42-BFB3B1BB2B9F")]
    public interface IDhSfeerInfo
    {
        string Omschrijving { get; set; }
        string SfeerId { get; set; }
        string CadCode { get; set; }
        string Afbeeldstijl { get; set; }
    }
    #endregion

    #region Onderdelen interfaces
    [Guid("63C54EDC-B367-4B47-BBCE-46A8A7FA29C2")]
    public interface IDhOnderdelenDbInfo
    {
        void ZetDatabasePad(string DatabasePad);
        DhAppDhInfoLos.DhOnderdeelInfo GeefOnderdelenInfo(string Code);
        IDhOnderdeelInfo GetFirst();
        IDhOnderdeelInfo GetNext();
    }

    [Guid("6FE96988-884D-44E7-BAD5-C8F019FD6EF3")]
    public interface IDhOnderdeelInfo
    {
        string Omschrijving { get; set; }
        string OnderdeelId { get; set; }
        string CadCode { get; set; }
        string Afbeeldstijl { get; set; }
    }
    #endregion

    #region Grondstoffen interfaces
    [Guid("A064CC42-C304-4D3D-B28C-A176A057135E")]
    public interface IDhGrondstoffenDbInfo
    {
        void ZetDatabasePad(string DatabasePad);
        DhAppDhInfoLos.DhGrondstofInfo GeefGrondstoffenInfo(string Code);
        /// <summary>
        /// In the shown implementation, GetFirst restarts the walk and returns null on an empty
        /// table, and GetNext returns null at the end and throws when no walk is active.
        /// </summary>
        IDhGrondstofInfo GetFirst();
        IDhGrondstofInfo GetNext();
    }

    [Guid("D187928B-BB3A-4167-B56E-9C7B89C5F51D")]
    public interface IDhGrondstofInfo
    {
        string Omschrijving { get; set; }
        string GrondstofId { get; set; }
        /// <summary>
        /// Only the materials-file reader fills DOT; ALFACode is 0 when the file has no ALFA column
        /// and -1 for an empty cell.
        /// </summary>
        string DOT { get; set; }
        string CadCode { get; set; }
        Int32 ALFACode { get; set; }
        Boolean Steenachtig { get; set; }
        string Afbeeldstijl { get; set; }
        string RevitGrondstofId { get; set; }
    }
    #endregion

    #region NLSfB interfaces
    /// <summary>
    /// Unlike the other database interfaces this one has no ZetDatabasePad, so the folder can be
    /// changed only through the class itself.
    /// </summary>
    [Guid("240EC19B-753C-43DA-96D8-F7A5A15C8929")]
    public interface IDhLagenDbInfo
    {
        DhAppDhInfoLos.DhLaagInfo GeefLagenInfo(string Code);
        IDhLagenInfo GetFirst();
        IDhLagenInfo GetNext();
    }

    [Guid("23636FDF-6E2D-40DA-A225-DD2C1DC49DAE")]
    public interface IDhLagenInfo
    {
        string Code { get; set; }
        string Omschrijving { get; set; }
        /// <summary>
        /// The reader stores -1 here when the file has no solradex column.
        /// </summary>
        Int32 SOLRADEXInfo { get; set; }
        string ALFAInfo { get; set; }
        string RevitInfo { get; set; }
    }
    #endregion
}
