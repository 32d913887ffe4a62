/*
 * Defines Info, the serializable saved state of one tile, and a component that holds one.
 */
using UnityEngine;

public class AR_TileElement : MonoBehaviour
{
    [System.Serializable]
    public struct Info
    {
        public string id;
        public bool ObjectiveIdentified;
        public bool ObjectiveComplete;
        public bool[] IDActive;
        public bool[] DataTapesActive;
        public bool HasFlyBys;
        public float FlyByMaxTime;
        public float FlyByMinTime;
        public float FlyByWaitIntervalMax;
        public float FlyByWaitIntervalMin;
        /// <summary>
        /// Builds the starting state from a tile's builder. Every identify object and data tape is
        /// flagged active, with array sizes matching the builder's. Fly-by timings are copied from
        /// the builder's own serialized TileInfo.
        /// </summary>
        public Info(ARTileBuilder builder)
        {
            // id is the builder's GameObject name, which ToString returns for logging.
            id = builder.transform.name;
            ObjectiveIdentified = false;
            ObjectiveComplete = false;
            // Arrays are references, so copies of this struct share them; an element changed
            // through one copy is seen by all.
            IDActive = new bool[builder.AR_Identifies.Length];

            for (int i = 0; i < IDActive.Length; i++)
            {
                IDActive[i] = true;
            }

            DataTapesActive = new bool[builder.DataTapes.Length];

            for(int i =0;i < DataTapesActive.Length;i++)
            {
                DataTapesActive[i] = true;
            }

            HasFlyBys = builder.TileInfo.HasFlyBys;
            FlyByMaxTime = builder.TileInfo.FlyByMaxTime;
            FlyByMinTime = builder.TileInfo.FlyByMinTime;
            FlyByWaitIntervalMax = builder.TileInfo.FlyByWaitIntervalMax;
            FlyByWaitIntervalMin = builder.TileInfo.FlyByWaitIntervalMin;
        }

        public override string ToString()
        {
            return id;
        }
    }

    public Info myInfo;
}
