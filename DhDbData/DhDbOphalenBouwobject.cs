/*
 * Declares the enumerations used across DhDbData: object types with their long and short text
 * codes, cluster types, binary file and database versions, and the classes that carry relations.
 */
namespace DhDbData
{
    public enum DhDbAlgObjectType
	{
        Onbepaald = 0,
        ItemContainerBouwobject = 1,
        ItemContainerDeelobject = 2,
        SjabloonBouwobject = 3,
        FilterBouwobject = 4,
        Bouwobject = 5,
        Deelobject = 6,
        ModelInfo = 7,
        InstantieDeelobject = 8,
        InstantieFilterBouwobject = 9,
        KnijpFilterBouwobject = 10,
        InstantieDefinitieBouwobject = 11,
        InstantiePlaatsingBouwobject = 12,
    };


    /// <summary>
    /// Members take implicit values 0 to 12 in the same order as DhDbAlgObjectType, so casting an
    /// object type through int gives its code. For example, Bouwobject (5) gives BO.
    /// </summary>
    internal enum DhDbAlgObjectTypeLangStr
    { 
        ONBP,
        ICBO,
        ICDO,
        SJBO,
        FBO,
        BO,
        DO,
        MINF,
        IDO,
        IFBO,
        KFBO,
        IDBO,
        IPBO,
    };


    /// <summary>
    /// Uses the same positional order with shorter codes, so InstantieFilterBouwobject (9) gives
    /// IF.
    /// </summary>
    internal enum DhDbAlgObjectTypeKortStr
    {
        XX,
        ICB,
        ICD,
        SJ,
        FB,
        BO,
        DO,
        MI,
        IDO,
        IF, 
        KF,
        ID,
        IP,
    };

    public enum DhDbAlgObjectClusterType
	{		
		Onbepaald = 0,
		Instantielijst = 1,
	}

    internal enum DhDbBinFileVersie
	{
		Onbepaald = 0,
		V00_13 = 1,
	}
}


namespace DhDbData
{
	internal enum DhDbDatabaseVersie
	{
		Onbepaald = 0,
		V04_12 = 1,
		V04_13 = 2,
		V04_14 = 3,
		V04_15 = 4,
		V04_16 = 5,
		V04_17 = 6,
		V05_00 = 7,

	}

	internal enum DhDbClassesMetRelatiesEnum
	{
		DeelobjectItemRelatie = 3,
		DeelobjectRelatie = 4,
		ZkEbo = 5,
		ZkFiat = 6,
	}

}
