// Stand-in for the GPU animation instancing library's manager and data types (written from their callers in src/).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimationInstancing
{
    public class AnimationInfo
    {
        public string animationName;
        public int totalFrame;
        public int fps = 30;
        public WrapMode wrapMode = WrapMode.Loop;
    }

    public class ExtraBoneInfo
    {
    }

    public class AnimationInstancingMgr
    {
        public const float LodDistance = 50f;

        public class InstanceData
        {
            public List<float> frameIndex = new List<float>();
        }

        public class CharactorMPBData
        {
        }

        public class VertexCache
        {
        }

        public class MaterialBlock
        {
        }

        private static AnimationInstancingMgr sInstance;

        public Camera Camera { get; set; }

        /// <summary>
        /// This stub makes the manager with new on the first call, whereas the library's manager is
        /// a MonoBehaviour singleton on its own GameObject.
        /// </summary>
        public static AnimationInstancingMgr GetInstance()
        {
            if (sInstance == null)
            {
                sInstance = new AnimationInstancingMgr();
            }
            return sInstance;
        }
    }
}
