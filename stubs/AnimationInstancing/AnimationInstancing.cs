// Stand-in for the GPU animation instancing library's AnimationInstancing component (written from its callers in src/).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace AnimationInstancing
{
    /// <summary>
    /// Only the playback state is kept here and nothing is skinned or drawn, whereas the library
    /// renders these instances through its manager with GPU skinning.
    /// </summary>
    public class AnimationInstancing : MonoBehaviour
    {
        public class LodInfo
        {
            public int lodLevel;
            public SkinnedMeshRenderer[] skinnedMeshRenderer;
            public MeshRenderer[] meshRenderer;
            public MeshFilter[] meshFilter;
            public AnimationInstancingMgr.VertexCache[] vertexCacheList;
            public AnimationInstancingMgr.MaterialBlock[] materialBlockList;
        }

        public class CharactorMatPro
        {
            public float SheenVal;
            public Color ShadowColor;
            public float ShadowVal;
            public Color MatcapColor;
            public float LevelUpVal;
            public Color LevelUpTint;
            public Color TeamTint;
            public float TeamTintVal;

            // propName is the shader property ("_SheenVal") or the field name.
            public void SetFloatValue(string propName, float value)
            {
                _set(propName, typeof(float), value);
            }

            public void SetColorValue(string propName, Color value)
            {
                _set(propName, typeof(Color), value);
            }

            private void _set(string propName, Type type, object value)
            {
                System.Reflection.FieldInfo field = propName == null ? null : GetType().GetField(propName.TrimStart('_'));
                if (field != null && field.FieldType == type)
                {
                    field.SetValue(this, value);
                }
            }

            public void CopyFrom(CharactorMatPro org)
            {
                foreach (System.Reflection.FieldInfo field in GetType().GetFields())
                {
                    field.SetValue(this, field.GetValue(org));
                }
            }
        }

        public class MatProData
        {
        }

        public bool visible = true;
        public AnimationInstancing parentInstance;
        public WrapMode Mode = WrapMode.Loop;
        public CharactorMatPro m_ChaMatPro = new CharactorMatPro();
        public AnimationInstancingMgr.CharactorMPBData m_ChaMatProData;
        public Transform worldTransform;
        public string LoadAnimationName;
        public BoundingSphere boundingSpere;
        public float playSpeed = 1f;
        public ShadowCastingMode shadowCastingMode;
        public bool receiveShadow;
        public int layer;
        public bool applyRootMotion;
        public int bonePerVertex = 4;
        public float curFrame;
        public float preAniFrame;
        public int aniIndex = -1;
        public int preAniIndex = -1;
        public int aniTextureIndex = -1;
        public float transitionProgress = 1f;
        public List<AnimationInfo> aniInfo;
        public LodInfo[] lodInfo;
        public int lodLevel;

        private bool mReady;
        private bool mPlaying;
        private bool mPaused;
        private float mTransitionDuration;
        private CharactorMatPro mOriginalMatPro;
        private readonly List<AnimationInstancing> mAttachments = new List<AnimationInstancing>();

        /// <summary>
        /// The extra bone info is dropped and only the animation list is stored, whereas the
        /// library keeps that info to find the bones that attachments follow.
        /// </summary>
        public void Prepare(List<AnimationInfo> animationList, ExtraBoneInfo extraInfo)
        {
            aniInfo = animationList;
            InitializeAnimation();
        }

        public bool InitializeAnimation()
        {
            mReady = aniInfo != null && aniInfo.Count > 0;
            return mReady;
        }

        public bool IsReady()
        {
            return mReady;
        }

        public int GetAnimationCount()
        {
            return aniInfo == null ? 0 : aniInfo.Count;
        }

        public void PlayAnimation(string animationName)
        {
            PlayAnimation(_findAnimation(animationName));
        }

        public void PlayAnimation(int animationIndex)
        {
            if (!_isValid(animationIndex))
            {
                return;
            }
            preAniIndex = aniIndex;
            preAniFrame = curFrame;
            aniIndex = animationIndex;
            curFrame = 0f;
            transitionProgress = 1f;
            Mode = aniInfo[animationIndex].wrapMode;
            mPlaying = true;
            mPaused = false;
        }

        public void CrossFade(string animationName, float fadeLength)
        {
            CrossFade(_findAnimation(animationName), fadeLength);
        }

        public void CrossFade(int animationIndex, float fadeLength)
        {
            PlayAnimation(animationIndex);
            if (aniIndex == animationIndex && fadeLength > 0f)
            {
                mTransitionDuration = fadeLength;
                transitionProgress = 0f;
            }
        }

        public void Pause()
        {
            mPaused = true;
        }

        public void Resume()
        {
            mPaused = false;
        }

        public void Stop()
        {
            mPlaying = false;
            aniIndex = -1;
            curFrame = 0f;
            transitionProgress = 1f;
        }

        public bool IsPlaying()
        {
            return mPlaying && !mPaused;
        }

        public bool IsPause()
        {
            return mPaused;
        }

        public bool IsLoop()
        {
            return Mode == WrapMode.Loop;
        }

        public AnimationInfo GetCurrentAnimationInfo()
        {
            return _isValid(aniIndex) ? aniInfo[aniIndex] : null;
        }

        public AnimationInfo GetPreAnimationInfo()
        {
            return _isValid(preAniIndex) ? aniInfo[preAniIndex] : null;
        }

        public void UpdateAnimation()
        {
            AnimationInfo info = GetCurrentAnimationInfo();
            if (!mPlaying || mPaused || info == null)
            {
                return;
            }
            float dt = Time.deltaTime * playSpeed;
            float lastFrame = Math.Max(0, info.totalFrame - 1);
            curFrame += dt * info.fps;
            if (curFrame > lastFrame)
            {
                if (IsLoop() && lastFrame > 0f)
                {
                    curFrame %= lastFrame;
                }
                else
                {
                    curFrame = lastFrame;
                    mPlaying = false;
                }
            }
            if (transitionProgress < 1f)
            {
                AnimationInfo pre = GetPreAnimationInfo();
                preAniFrame += pre == null ? 0f : dt * pre.fps;
                transitionProgress = Math.Min(1f, transitionProgress + dt / mTransitionDuration);
            }
        }

        public void UpdateProperties(AnimationInstancingMgr.InstanceData data, int aniIndex, int textureIndex, int bonePerVertex)
        {
            aniTextureIndex = textureIndex;
            this.bonePerVertex = bonePerVertex;
            if (data != null)
            {
                data.frameIndex.Add(_isValid(aniIndex) ? curFrame : 0f);
            }
        }

        public void UpdateLod(Vector3 cameraPosition)
        {
            if (lodInfo == null || lodInfo.Length == 0)
            {
                lodLevel = 0;
                return;
            }
            Transform t = worldTransform != null ? worldTransform : transform;
            float distance = (t.position - cameraPosition).magnitude;
            lodLevel = Math.Min(lodInfo.Length - 1, (int)(distance / AnimationInstancingMgr.LodDistance));
        }

        public void SetMaterialFloat(string propertyName, string name, float value)
        {
            _keepOriginalMaterial();
            m_ChaMatPro.SetFloatValue(propertyName, value);
        }

        public void SetMaterialColor(string propertyName, string name, Color value)
        {
            _keepOriginalMaterial();
            m_ChaMatPro.SetColorValue(propertyName, value);
        }

        public void RestoreMaterial()
        {
            if (mOriginalMatPro != null)
            {
                m_ChaMatPro.CopyFrom(mOriginalMatPro);
                mOriginalMatPro = null;
            }
        }

        /// <summary>
        /// The bone name is ignored and the attachment is never moved, whereas the library keeps
        /// the attachment on the named bone.
        /// </summary>
        public void Attach(string bone, AnimationInstancing attachTo)
        {
            if (attachTo != null && !mAttachments.Contains(attachTo))
            {
                mAttachments.Add(attachTo);
                attachTo.parentInstance = this;
            }
        }

        public void Deattach(AnimationInstancing attachTomaster)
        {
            if (attachTomaster != null && mAttachments.Remove(attachTomaster))
            {
                attachTomaster.parentInstance = null;
            }
        }

        public void Dispose()
        {
            Stop();
            aniInfo = null;
            mReady = false;
            for (int i = mAttachments.Count - 1; i >= 0; i--)
            {
                Deattach(mAttachments[i]);
            }
        }

        private void Update()
        {
            UpdateAnimation();
        }

        private void _keepOriginalMaterial()
        {
            if (m_ChaMatPro == null)
            {
                m_ChaMatPro = new CharactorMatPro();
            }
            if (mOriginalMatPro == null)
            {
                mOriginalMatPro = new CharactorMatPro();
                mOriginalMatPro.CopyFrom(m_ChaMatPro);
            }
        }

        private int _findAnimation(string animationName)
        {
            return aniInfo == null ? -1 : aniInfo.FindIndex(a => a.animationName == animationName);
        }

        private bool _isValid(int index)
        {
            return aniInfo != null && index >= 0 && index < aniInfo.Count;
        }
    }
}
