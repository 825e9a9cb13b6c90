/*
 * Records newly added floors whose type has a layered compound structure, running as a Revit
 * dynamic model updater. Execute inspects only the added element ids and appends the qualifying
 * ids to the public m_daken list.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace LanlaVo.Splitsen
{
    public class DakUpdater : IUpdater
    {
        /// <summary>
        /// A fixed GUID gives the same UpdaterId every time an instance is built.
        /// </summary>
        private static Guid _guid = new Guid("960BC2C4-D371-47BA-8CE2-0ACE16DDFAB6");
        static AddInId _appId;
		/// <summary>
		/// These fields are static, so constructing another DakUpdater overwrites the id that every
		/// instance reports.
		/// </summary>
		static UpdaterId _updaterIdDak;
		public List<ElementId> m_daken;

        #region IUpdater implementatie
        public DakUpdater(AddInId id)
		{
			_appId = id;
			_updaterIdDak = new UpdaterId(_appId, _guid);
        }
		public void Execute(UpdaterData data)
		{
			Document doc = data.GetDocument();
			Autodesk.Revit.ApplicationServices.Application app = doc.Application;
			foreach (ElementId id in data.GetAddedElementIds())
			{
				Floor floor = doc.GetElement(id) as Floor;
				if (floor != null)
				{
					CompoundStructure cs = floor.FloorType.GetCompoundStructure();

					// A floor type with one layer is skipped, while a type with, say, three layers
					// is recorded.
					if (cs.GetLayers().Count  >  1)
					{
						m_daken.Add(id);
					}
				}
			}
		}

        public string GetAdditionalInformation()
        {
            return "SOLRADEX voor Revit, DakUpdater";
        }

        public ChangePriority GetChangePriority()
        {
            return
                ChangePriority.FloorsRoofsStructuralWalls;
        }

        public UpdaterId GetUpdaterId()
        {
            return _updaterIdDak;
        }

        public string GetUpdaterName()
        {
            return "DakUpdater";
        }
        #endregion
    }

}
