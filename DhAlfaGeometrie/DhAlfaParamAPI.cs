using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Text;
using LorsaLin;
using DhGeometrie;
using System;

namespace DhAlfaGeometrie
{
    /// <summary>
    /// Wrapper klasse rond de calls naar AlfaParamUI
    /// Belangrijk onderdeel van deze klasse is het dynamisch inladen van de AlfaParamUI.dll
    /// </summary>
    public class DhAlfaParamAPI
    {
        /// <exclude/>
        static string _dynamicPath = string.Empty;

        /// <exclude/>
        private static Type _dynamicType;

        /// <summary>
        /// Dynamisch inladen van de AlfaParamUI.dll
        /// </summary>
        /// <returns>een boolean die aangeeft of alles goed is gelukt</returns>
        static public bool DhAlfaParamAPIInit()
        {
            // Built only once per process; later calls reuse the generated type and the delegates
            // bound to it.
            if (_dynamicType != null)
                return true;

            // The DllImport attributes on the template class give only the signatures; its fixed
            // paths are replaced by the configured path.
            _dynamicType = CreateDynamicType(typeof(DhAlfaParamAPIOriginal), "DhAlfaParamAPIDynamic");
            // Null means no path was set, and every delegate then stays null.
            if (_dynamicType == null)
                return false;

            // Each delegate is bound by method name, so a template method name must match its
            // delegate field exactly or GetMethod returns null.
            GeefBoundingBox = Delegate.CreateDelegate(typeof(GeefBoundingBoxDelegate), _dynamicType.GetMethod("GeefBoundingBox")) as GeefBoundingBoxDelegate;
            DraaitAlfaParamUI = Delegate.CreateDelegate(typeof(DraaitAlfaParamUIDelegate), _dynamicType.GetMethod("DraaitAlfaParamUI")) as DraaitAlfaParamUIDelegate;
            dhGeAlfaBoundingBox = Delegate.CreateDelegate(typeof(dhGeAlfaBoundingBoxDelegate), _dynamicType.GetMethod("dhGeAlfaBoundingBox")) as dhGeAlfaBoundingBoxDelegate;
            dhGeAlfaStelSamen = Delegate.CreateDelegate(typeof(dhGeAlfaStelSamenDelegate), _dynamicType.GetMethod("dhGeAlfaStelSamen")) as dhGeAlfaStelSamenDelegate;
            dhGeAlfaParametriseer = Delegate.CreateDelegate(typeof(dhGeAlfaParametriseerDelegate), _dynamicType.GetMethod("dhGeAlfaParametriseer")) as dhGeAlfaParametriseerDelegate;
            dhGeAlfaGeefAnoniniemParamBlock = Delegate.CreateDelegate(typeof(dhGeAlfaGeefAnoniniemParamBlockDelegate), _dynamicType.GetMethod("dhGeAlfaGeefAnoniniemParamBlock")) as dhGeAlfaGeefAnoniniemParamBlockDelegate;
            dhGeAlfaGeefPadNaarTekening = Delegate.CreateDelegate(typeof(dhGeAlfaGeefPadNaarTekeningDelegate), _dynamicType.GetMethod("dhGeAlfaGeefPadNaarTekening")) as dhGeAlfaGeefPadNaarTekeningDelegate;
            dhGeAlfaWrite = Delegate.CreateDelegate(typeof(dhGeAlfaWriteDelegate), _dynamicType.GetMethod("dhGeAlfaWrite")) as dhGeAlfaWriteDelegate;
            dhGeAlfaRead = Delegate.CreateDelegate(typeof(dhGeAlfaReadDelegate), _dynamicType.GetMethod("dhGeAlfaRead")) as dhGeAlfaReadDelegate;
            dhGeAlfaCopy = Delegate.CreateDelegate(typeof(dhGeAlfaCopyDelegate), _dynamicType.GetMethod("dhGeAlfaCopy")) as dhGeAlfaCopyDelegate;
            dhGeAlfaHernoem = Delegate.CreateDelegate(typeof(dhGeAlfaHernoemDelegate), _dynamicType.GetMethod("dhGeAlfaHernoem")) as dhGeAlfaHernoemDelegate;
            return true;
        }

        /// <summary>
        /// Creeert een dynamische klasse met P/Invoke calls naar de dll op het ingestelde pad
        /// </summary>
        /// <param name="originalType"></param>
        /// <param name="dynamicBaseName"></param>
        static private Type CreateDynamicType(Type originalType, string dynamicBaseName)
        {
            // Nothing is generated until SetDynamicDllPath has given a path.
            if(_dynamicPath == "")
                return null;

            AssemblyName dynamicAssemblyName = new AssemblyName();
            dynamicAssemblyName.Name = dynamicBaseName + "Assembly";

            // A dynamic assembly cannot be unloaded, which is one more reason the type is built
            // only once.
            AssemblyBuilder dynamicAssembly = AppDomain.CurrentDomain.DefineDynamicAssembly(dynamicAssemblyName, AssemblyBuilderAccess.RunAndSave);
            ModuleBuilder dynamicModule = 
                dynamicAssembly.DefineDynamicModule(dynamicBaseName + "Module", dynamicBaseName + ".dll");

            
            TypeBuilder dynamicType = 
                dynamicModule.DefineType(dynamicBaseName + "Type", TypeAttributes.NotPublic);

            // We loop through the static methods and create the P/Invoke calls
            MethodInfo[] staticMethodList =  originalType.GetMethods(BindingFlags.Static | BindingFlags.Public);
            for (int i = 0; i < staticMethodList.GetLength(0); i++)
            {
                MethodInfo methodInfo = staticMethodList[i];

                ParameterInfo[] originalParmInfo = methodInfo.GetParameters();
                int parmCount = originalParmInfo.GetLength(0);
                Type[] parmTypeList = new Type[parmCount];
                ParameterAttributes[] parmAttrList = new ParameterAttributes[parmCount];

                // To create the dynamic pinvoke methods, we need an array of the parameters' types.
                // We also need an array of the paremeter's modifiers i.e. in,out,ref)
                for (int parmIndex = 0; parmIndex < parmCount; parmIndex++)
                {
                    parmTypeList[parmIndex] = originalParmInfo[parmIndex].ParameterType;
                    parmAttrList[parmIndex] = originalParmInfo[parmIndex].Attributes;
                }

                // Every method is bound with Cdecl and Unicode, whatever the template's own
                // attributes say.
                MethodBuilder dynamicMethod = dynamicType.DefinePInvokeMethod(
                    methodInfo.Name,
                    GetDynamicDllPath(),
                    methodInfo.Attributes,
                    methodInfo.CallingConvention,
                    methodInfo.ReturnType,
                    parmTypeList,
                    CallingConvention.Cdecl,
                    CharSet.Unicode);

                // The parameter modifiers (in, out, ref) are assigned per parameter with DefineParameter()
                for (int parmIndex = 0; parmIndex < parmCount; parmIndex++)
                    dynamicMethod.DefineParameter(
                        parmIndex + 1,
                        parmAttrList[parmIndex],
                        originalParmInfo[parmIndex].Name
                        );

                // Copies the implementation flags so the PreserveSig behaviour stays the same as
                // in the template.
                dynamicMethod.SetImplementationFlags(methodInfo.GetMethodImplementationFlags());
            }

            return dynamicType.CreateType();
        }

        /// <summary>
        /// Pad naar de.Dll/.Arx file
        /// </summary>
        /// <param name="val"></param>
        static public void SetDynamicDllPath(string val)
        {
            // Must be set before the first KnockKnock; changing it later has no effect once the
            // type has been built.
            _dynamicPath = val;
        }

        /// <summary>
        /// Pad naar de.Dll/.Arx file
        /// </summary>
        static public string GetDynamicDllPath()
        {
            return _dynamicPath;
        }
        #region Delegates and object for dynamic method calls
        /// <exclude/>
        static public DraaitAlfaParamUIDelegate DraaitAlfaParamUI = null;
        /// <exclude/>
        static public GeefBoundingBoxDelegate GeefBoundingBox = null;
        /// <exclude/>
        static public dhGeAlfaBoundingBoxDelegate dhGeAlfaBoundingBox = null;
        /// <exclude/>
        static public dhGeAlfaStelSamenDelegate dhGeAlfaStelSamen = null;
        /// <exclude/>
        static public dhGeAlfaParametriseerDelegate dhGeAlfaParametriseer = null;
        /// <exclude/>
        static public dhGeAlfaGeefAnoniniemParamBlockDelegate dhGeAlfaGeefAnoniniemParamBlock = null;
        /// <exclude/>
        static public dhGeAlfaGeefPadNaarTekeningDelegate dhGeAlfaGeefPadNaarTekening = null;
        /// <exclude/>
        static public dhGeAlfaWriteDelegate dhGeAlfaWrite = null;
        /// <exclude/>
        static public dhGeAlfaReadDelegate dhGeAlfaRead = null;
        /// <exclude/>
        static public dhGeAlfaCopyDelegate dhGeAlfaCopy = null;
        /// <exclude/>
        static public dhGeAlfaHernoemDelegate dhGeAlfaHernoem = null;

        /// <exclude/>
        public delegate bool DraaitAlfaParamUIDelegate();
        /// <exclude/>
        public delegate AcDbExtents GeefBoundingBoxDelegate(string blocknaam);
        /// <exclude/>
        public delegate int dhGeAlfaBoundingBoxDelegate(string blocknaam, ref AcGePoint3d p1, ref AcGePoint3d p2);
        /// <exclude/>
        public delegate int dhGeAlfaStelSamenDelegate(string tgtBlock, string srcBlock, ref AcGeMatrix3d mat);
        /// <exclude/>
        public delegate int dhGeAlfaParametriseerDelegate(string paramLine, string valueLine);
        /// <exclude/>
        public delegate int dhGeAlfaGeefAnoniniemParamBlockDelegate(byte[] lpBuffer);
        /// <exclude/>
        public delegate int dhGeAlfaGeefPadNaarTekeningDelegate(string bestandNaam, byte[] lpBuffer);
        /// <exclude/>
        public delegate int dhGeAlfaWriteDelegate(string bestandsNaam);
        /// <exclude/>
        public delegate int dhGeAlfaReadDelegate(string bestandsNaam);
        /// <exclude/>
        public delegate int dhGeAlfaCopyDelegate(string bronNaam, string doelNaam);
        /// <exclude/>
        public delegate int dhGeAlfaHernoemDelegate(string oudenaam, string nieuwenaam, ref AcGeMatrix3d mat);
        #endregion

        /// <summary>
        /// Geeft het pad terug naar de tekening van de tijdelijke instantie
        /// </summary>
        /// <param name="tijdelijkeNaam"></param>
        static public string AlfaGeefPadNaarTekening(string tijdelijkeNaam)
        {
            // Fixed 1024-byte buffer; the plug-in returns the byte count it wrote, which must not
            // exceed the buffer.
            byte[] pathBytes = new byte[1024];
            int intLength = dhGeAlfaGeefPadNaarTekening(tijdelijkeNaam, pathBytes);
            //Je moet van een byteArray een string maken.
            return Encoding.ASCII.GetString(pathBytes, 0, intLength);
        }

        /// <summary>
        /// Haalt het GeefAnoniniemeParamBlock op
        /// </summary>
        static public string AlfaGeefAnoniniemParamBlock()
        {
            byte[] pathBytes = new byte[1024];
            int intLength = dhGeAlfaGeefAnoniniemParamBlock(pathBytes);
            //Je moet van een byteArray een string maken.
            return Encoding.ASCII.GetString(pathBytes, 0, intLength);
        }

        /// <summary>
        /// Initialiseert de dll
        /// </summary>
        static public bool KnockKnock()
        {
            // Eerst de dynamische dll laden
            try
            {
                // A failed initialisation returns false, but a missing dll while running the UI
                // call throws instead.
                if (!DhAlfaParamAPIInit())
                    return false;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            bool result = true;
            try
            {
                // The first native call here is where a wrong dll path shows up as
                // DllNotFoundException.
                DraaitAlfaParamUI();
            }
            catch (DllNotFoundException)
            {
                result = false;
                throw new DhException("Alfa PARAMUI is niet gevonden");
            }
            return result;
        }
    }
}
