using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace Callanor
{
    /// <summary>
    /// ui灰显展示
    /// </summary>
    /// <remarks>
    /// 采用控制shader值
    /// </remarks>
    public class UIGraySwitch : MonoBehaviour
    {
        [SerializeField]
        private Image mImage;

        [SerializeField]
        private string mGray = "_GrayEnable";

        /// <summary>
        /// 材质
        /// </summary>
        /// <remarks>
        /// 避免把资源里的材质球给修改了, 我们单个去操作, 属于功能性补救
        /// </remarks>
        private Material mMaterial;

        private void Start()
        {
            _init();
        }

        private void _init()
        {
            // Runs from Start or from the first SetGray, whichever comes first. The material copy
            // is made only once.
            if (mMaterial != null)
                return;

            mMaterial = mImage.material;
            if (mMaterial == null)
            {
                Log.Error("灰显ui控件中控制材质为空", gameObject.name);
                return;
            }

            // Copy the material so the gray value changes only this image, not the material asset
            // or other images that share it.
            mMaterial = new Material(mMaterial);
            mImage.material = mMaterial;
        }

        private void OnDestroy()
        {
            // Only the copy made in _init is held here; the material asset is left alone.
            if (mMaterial != null)
                Destroy(mMaterial);
        }

        public void SetGray(float value)
        {
            if (mMaterial == null)
                _init();

            // The value is clamped to 0..1 and written to the shader float named by mGray.
            mMaterial.SetFloat(mGray, Mathf.Clamp01(value));
        }
    }
}
