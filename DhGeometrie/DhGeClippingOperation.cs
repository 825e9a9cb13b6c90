/*
 * Models a solid cut by a plane, given by a normal (Normaal) and a distance (AfstandVanafNulpunt),
 * with a flag for generating the cut face and an extra extruded polygon held as RevitVoid. The
 * Solid setter detaches the replaced solid by clearing its Parent and keeps the new solid's
 * ModelId equal to this object's. The ModelId override passes model changes on to the solid. Read
 * and Write store the solid's concrete type name before its data, so Read can rebuild it with
 * CreateInstance. Instantieer builds a plane instance, makes sure the solid is instantiated, and
 * links both into a new clipping-operation instance.
 */
using System;
using System.Runtime.InteropServices;
using LorsaLin;
using RDFEngine;

namespace DhGeometrie
{
  [ComVisible(false)]
  public class DhGeClippingOperation : DhGeRDFEngineConcept
  {
    /// <summary>
    /// Normal of the cutting plane; AfstandVanafNulpunt holds its distance, possibly with a flipped
    /// sign (see the full constructor). The copy constructor accepts a null _RevitVoid.
    /// </summary>
    private DhGeRichting _Normaal;
    private double _AfstandVanafNulpunt;
    private DhGeRDFEngineConcept _Solid;
    private bool _GenereerSnedevlak;
    private DhGeExtrudedPolygon _RevitVoid;

    /// <summary>
    /// Creates only the normal; _Solid and _RevitVoid stay null until they are set.
    /// </summary>
    public DhGeClippingOperation()
    {
      _Normaal = new DhGeRichting();
    }
		
    /// <summary>
    /// Normal and solid are taken via Copy. The solid goes through the Solid setter, so it gets the
    /// ModelId this object has at that point. RevitVoid is copied only when present.
    /// </summary>
    public DhGeClippingOperation(DhGeClippingOperation Object) : base(Object)
    {
      _AfstandVanafNulpunt = Object.AfstandVanafNulpunt;
      _Normaal = Object.Normaal.Copy() as DhGeRichting;
      _GenereerSnedevlak = Object.GenereerSnedevlak;
      Solid = Object.Solid.Copy() as DhGeRDFEngineConcept;
      _RevitVoid = Object.RevitVoid == null ? null : Object.RevitVoid.Copy() as DhGeExtrudedPolygon;
    }
  
    /// <summary>
    /// Negates the distance when the normal's components sum to more than zero. Example: normal
    /// (0,0,1) with distance 500 stores -500; normal (0,0,-1) keeps 500; normal (1,-1,0) sums to 0
    /// and also keeps 500. The normal is copied, while the solid and RevitVoid are kept by
    /// reference.
    /// </summary>
    public DhGeClippingOperation(double AfstandVanafNulpunt, DhGeRichting Normaal, bool GenereerSnedevlak, DhGeRDFEngineConcept TeSnijdenSolid, DhGeExtrudedPolygon RevitVoid) : this()
    {
      _AfstandVanafNulpunt = AfstandVanafNulpunt;
      if (Normaal.x + Normaal.y + Normaal.z > 0)
      {
        _AfstandVanafNulpunt *= -1;
      }
      _Normaal = Normaal.Copy() as DhGeRichting;
      _GenereerSnedevlak = GenereerSnedevlak;
      Solid = TeSnijdenSolid;
      _RevitVoid = RevitVoid;
    }

    #region Properties
    public double AfstandVanafNulpunt
    {
      get { return _AfstandVanafNulpunt; }
      set { _AfstandVanafNulpunt = value; }
    }
		
    public DhGeRichting Normaal
    {
      get { return _Normaal; }
      set { _Normaal = value; }
    }

    public bool GenereerSnedevlak
    {
      get { return _GenereerSnedevlak; }
      set { _GenereerSnedevlak = value; }
    }

    /// <summary>
    /// Clears Parent on the solid being replaced. A null value is allowed. A new solid that already
    /// has an engine instance (InstanceId not 0) must share this object's model, otherwise an
    /// Exception is thrown; at that point _Solid already holds the new value. The solid then takes
    /// this object's model id.
    /// </summary>
    public DhGeRDFEngineConcept Solid
    {
      get { return _Solid; }
      set 
      {
        if (_Solid != null)
        {
          _Solid.Parent = null;
        }

        _Solid = value;

        if (_Solid != null)
        {
          if ((_Solid.InstanceId != 0) && (_Solid.ModelId != this.ModelId))
          {
            throw new Exception("De solid moet zich in hetzelfde RDF model bevinden als de clipping operatie zelf.");            
          }
          _Solid.ModelId = mModelId;
        }
      }
    }

    public DhGeExtrudedPolygon RevitVoid
    {
      get { return _RevitVoid; }
      set { _RevitVoid = value; }
    }
    
    /// <summary>
    /// Passes the new model id on to the solid after the base class stores it.
    /// </summary>
    public override long ModelId
    {
      get { return base.ModelId; }
      set 
      {
        base.ModelId = value;

        if (_Solid != null)
        {
          _Solid.ModelId = mModelId;
        }
      }
    }

    public override string TypeNaam
    {
      get
      {
        return "Clipping operatie";
      }
    }

    /// <summary>
    /// The texture type is taken from the clipped solid, so a solid must be set before this is
    /// read.
    /// </summary>
    public override int TextureTypeIndienGlobaal
    {
      get
      {
        return _Solid.TextureTypeIndienGlobaal;
      }
    }

    #endregion

    /// <summary>
    /// A different concept type is reported and always ends with false, whatever the callback
    /// returns. After that come the distance (within HoekTolerantie), normal, cut-face flag, solid
    /// and RevitVoid, in that order. A mismatch stops with false only when
    /// DoVerschilGevondenFunctie returns false.
    /// </summary>
    public override bool GeometrieEquals(DhGeObject GeometrieObject, LorsaLin.DhResultaten Verschillen)
    {
      double	eps = DhGeRichting.HoekTolerantie;

      // Objecttype gelijk?
      if (!(GeometrieObject is DhGeRDFEngineConcept))
      {
        return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
      }
      DhGeRDFEngineConcept beginObject = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;

      if (!(beginObject is DhGeClippingOperation))
      {
        DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen);
        return false;
      }

      DhGeClippingOperation clippingOperation = beginObject as DhGeClippingOperation;

      // Afstanden gelijk?
      if (System.Math.Abs(_AfstandVanafNulpunt - clippingOperation._AfstandVanafNulpunt)	> eps && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Afstand vanaf nulpunt", this), Verschillen))
      {
        return false;
      }

      // Normalen gelijk?
      if (!_Normaal.GeometrieEquals(clippingOperation._Normaal, Verschillen) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Normaal", this), Verschillen))
      {
        return false;
      }

      if (_GenereerSnedevlak != clippingOperation._GenereerSnedevlak && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Genereer snedevlak", this), Verschillen))
      {
        return false;
      }

      if (!_Solid.GeometrieEquals(clippingOperation._Solid, Verschillen) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Solid", this), Verschillen))
      {
        return false;
      }

      if (!_RevitVoid.GeometrieEquals(clippingOperation._RevitVoid, Verschillen) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Revit void", this), Verschillen))
      {
        return false;
      }

      return base.GeometrieEquals(GeometrieObject, Verschillen);

    }

    /// <summary>
    /// With callParent set and a parent present, only the base implementation runs. Otherwise only
    /// the solid is cleared, with callParent false.
    /// </summary>
    public override void ClearCurrency(bool callParent)
    {
      if (callParent && (Parent != null))
      {
        base.ClearCurrency (callParent);
      }
      else
      {
        if (_Solid != null)
        {
          _Solid.ClearCurrency(false);
        }
      }
    }
  	
  	#region File I/O
  	
    /// <summary>
    /// Layout matches Write: version (only 1 accepted), distance, normal, flag, the solid's type
    /// name, solid data, RevitVoid data, then base data. The solid is rebuilt from its type name
    /// via CreateInstance and assigned to the field directly, so the Solid setter's model check and
    /// Parent handling do not run. A RevitVoid is always created and read, so the stream must
    /// contain one.
    /// </summary>
    public override void Read(System.IO.BinaryReader Bestand)
    {
      int	version = Bestand.ReadInt32();
      if (version != 1)
      {
        throw new DhException("Versienummer bij lezen van DhGeClippingOperation onjuist");
      }
      this._AfstandVanafNulpunt = Bestand.ReadDouble();
      this._Normaal.Read(Bestand);
      this._GenereerSnedevlak = Bestand.ReadBoolean();

      string tgtConceptType = Bestand.ReadString();
      this._Solid = DhGeObject.CreateInstance(tgtConceptType) as DhGeRDFEngineConcept;
      this._Solid.Read(Bestand);
      
      this._RevitVoid = DhGeObject.CreateInstance(typeof(DhGeExtrudedPolygon).FullName) as DhGeExtrudedPolygon;
      this._RevitVoid.Read(Bestand);

      base.Read(Bestand);
    }

    public override void Write(System.IO.BinaryWriter Bestand)
    {
      int	version = 1;
		
      Bestand.Write(version);
      Bestand.Write(this._AfstandVanafNulpunt);
      this._Normaal.Write(Bestand);
      Bestand.Write(this._GenereerSnedevlak);
      // For a DhGeRDFConceptCopy the type name of its OrigineelConcept is written, so Read
      // recreates that concept type. The data that follows still comes from the copy's own Write.
      if (this._Solid is DhGeRDFConceptCopy)
      {
        Bestand.Write((this._Solid as DhGeRDFConceptCopy).OrigineelConcept.GetType().FullName);
      } 
      else
      {
        Bestand.Write(this._Solid.GetType().FullName);
      }
      this._Solid.Write(Bestand);
      this._RevitVoid.Write(Bestand);
      base.Write(Bestand);
    }
  	#endregion
  	
  	#region Logging
  	
    public override void Dump()
    {
      System.Console.WriteLine("Object: DhGeClippingOperation");
  		System.Console.WriteLine("Normaal van vlak: ");
			this._Normaal.Dump();
			System.Console.WriteLine("Afstand van lokaal nulpunt tot vlak: " + this._AfstandVanafNulpunt.ToString());
			System.Console.WriteLine("Snijvlak genereren: " + this._GenereerSnedevlak.ToString());
			System.Console.WriteLine("Afgesneden solid:");
			this._Solid.Dump();
			System.Console.WriteLine("Revit void:");
			this._RevitVoid.Dump();

			base.Dump();
    }
  	#endregion
  	
    public override object Copy()
    {
      return new DhGeClippingOperation(this);
    }

    /// <summary>
    /// Tree-view text: normal, distance in mm, the cut-face flag, the solid's type name and
    /// details, RevitVoid, then the base text.
    /// </summary>
    public override string BoomViewerInfo
    {
      get
      {
        System.Text.StringBuilder t1 = new System.Text.StringBuilder();
        t1.AppendLine("Normaal van vlak: ");
        t1.AppendLine(this._Normaal.BoomViewerInfo);
        t1.AppendLine("Afstand vanaf lokaal nulpunt: " + this._AfstandVanafNulpunt.ToString() + "mm");
        t1.AppendLine("Snijvlak genereren: " + this._GenereerSnedevlak.ToString());
        t1.AppendLine("Afgesneden solid: ");
        t1.Append(this._Solid.TypeNaam);
        t1.AppendLine(this._Solid.BoomViewerInfo);
        t1.AppendLine("Revit void:");
        t1.AppendLine(this._RevitVoid.BoomViewerInfo);
        t1.Append(base.BoomViewerInfo);
        return t1.ToString();
      }
    }	  

    /// <summary>
    /// The plane gets A, B and C from the normal and D from the stored distance, including any sign
    /// flip from the constructor. Example: normal (0,0,1) with distance 500 gives D = -500. The
    /// solid is instantiated first when needed, because its InstanceId is linked into the clipping
    /// instance. The format property is 2 when the cut face is wanted and 0 otherwise.
    /// </summary>
    public override void Instantieer()
    {
      // Vlak instantieren
      long vlakInstanceId = EngineInstanceFactory.GetPlane(mModelId);
      EngineWrapper.SetDataTypeProperty(vlakInstanceId, EngineProperty.GetAProperty(mModelId), _Normaal.x, 1);
      EngineWrapper.SetDataTypeProperty(vlakInstanceId, EngineProperty.GetBProperty(mModelId), _Normaal.y, 1);
      EngineWrapper.SetDataTypeProperty(vlakInstanceId, EngineProperty.GetCProperty(mModelId), _Normaal.z, 1);
      EngineWrapper.SetDataTypeProperty(vlakInstanceId, EngineProperty.GetDProperty(mModelId), _AfstandVanafNulpunt, 1);

      if (!_Solid.IsGeïnstantieerd)
      {
        _Solid.Instantieer();
      }

      mInstanceId = EngineInstanceFactory.GetClippingOperation(mModelId);
      EngineWrapper.SetObjectTypeProperty(mInstanceId, EngineProperty.GetPlaneProperty(mModelId), vlakInstanceId, 1);
      EngineWrapper.SetObjectTypeProperty(mInstanceId, EngineProperty.GetObjectProperty(mModelId), _Solid.InstanceId, 1);
      EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetFormatProperty(mModelId), this._GenereerSnedevlak ? 2 : 0, 1);
      UpdateTransformatieInRDFEngine();
    }
  }
}
