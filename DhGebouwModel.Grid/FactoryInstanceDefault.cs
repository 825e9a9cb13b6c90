/*
 * Wraps a caller-supplied delegate as an IInstanceDefault. CreateInstance runs the delegate with
 * the building model and search model, logs when it starts and how it ends, and turns any
 * exception from the delegate into a null result after logging the exception message.
 */
using System;
using Common.Logging;
using DhObject;

namespace DhGebouwModel.Grid
{
    public class FactoryInstanceDefault : IInstanceDefault
    {
        private static ILog m_Logger = LogManager.GetLogger<FactoryInstanceDefault>();

        private Func<DhInstantiesModel, DhModel, DhInstantie> mFactory;

        public FactoryInstanceDefault(Func<DhInstantiesModel, DhModel, DhInstantie> factory)
        {
            mFactory = factory;
        }

        public DhInstantie CreateInstance(DhInstantiesModel buildingModel, DhModel searchModel)
        {
            m_Logger.Info("FactoryInstanceDefault.CreateInstance: start");

            DhInstantie instance = null;
            try
            {
                instance = mFactory.Invoke(buildingModel, searchModel);
            }
            catch (Exception ex)
            {
                m_Logger.Error("FactoryInstanceDefault.CreateInstance: caught exception " + ex.Message);
            }
            
           
            // Null here covers both a delegate that returned null and one that threw, so callers
            // learn of failure only by checking for null, never by catching an exception.
            if (instance == null)
            {
                m_Logger.Error("FactoryInstanceDefault.CreateInstance: could not create instance");
            }
            else
            {
                m_Logger.Info("FactoryInstanceDefault.CreateInstance: created instance");
            }

            return instance;
        }
    }
}
