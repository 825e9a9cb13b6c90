/*
 * Keeps a geometry object, one of its element models and a type, and builds a display model from
 * that model only when first asked. The Ververs methods re-point the model at what the geometry
 * currently holds (an entry of Geometrie.Snedes, Model2D5 or Model3D) and clear the cached display
 * model, so the next AfbeeldModel read rebuilds it from the new model.
 */
using System;
using DhGeometrie;

namespace TelroRix
{
    public class DhKozijnGeometrie
    {
        private DhGeGeometrie mGeometrie;
        private DhGeElementen mModel;
        /// <summary>
        /// Cached display model: null means AfbeeldModel rebuilds it from Model on the next read,
        /// and it stays null while Model is null.
        /// </summary>
        private DhGeElementen mAfbeeldModel;
        private DhKozijnGeoModelEnum mType;

        public DhKozijnGeometrie(DhGeGeometrie geometrie, DhGeElementen model, DhKozijnGeoModelEnum type)
        {
            mGeometrie = geometrie;
            mModel = model;
            mType = type;
        }

        public DhKozijnGeometrie(DhGeGeometrie geometrie, DhGeElementen model, DhGeElementen afbeeldmodel, DhKozijnGeoModelEnum type)
        {
            mGeometrie = geometrie;
            mModel = model;
            mAfbeeldModel = afbeeldmodel;
            mType = type;
        }

        public DhGeGeometrie Geometrie
        {
            get
            {
                return mGeometrie;
            }
        }
        public DhGeElementen Model
        {
            get
            {
                return mModel;
            }
        }
        public DhGeElementen AfbeeldModel
        {
            get
            {
                if (mAfbeeldModel == null && Model != null)
                {
                    mAfbeeldModel = Model.GeefAfbeeldModel();
                }
                return mAfbeeldModel;
            }
        }
        public DhKozijnGeoModelEnum Type
        {
            get
            {
                return mType;
            }
        }

        public void Ververs()
        {
            // Only a DhGe2DModel is looked up again, by turning its SnedeNaam into a SnedeType key
            // for Geometrie.Snedes; any other model is kept and only the cache is cleared.
            if (Model is DhGe2DModel)
            {
                SnedeType snedeType = DhGe2DModel.StringNaarSnede((Model as DhGe2DModel).SnedeNaam);
                mModel = Geometrie.Snedes[snedeType];
            }

            mAfbeeldModel = null;
        }

        public void Ververs2D5()
        {
            mModel = Geometrie.Model2D5;
            mAfbeeldModel = null;
        }

        public void Ververs3D()
        {
            mModel = Geometrie.Model3D;
            mAfbeeldModel = null;
        }
    }
}
