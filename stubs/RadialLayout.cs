// Stand-in for the Unity UI Extensions asset's RadialLayout: places the active children on a circle of radius fDistance.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class RadialLayout : MonoBehaviour
    {
        public float fDistance;

        void OnEnable() => Place();
        void Update() => Place();

        void Place()
        {
            List<Transform> items = new List<Transform>();
            foreach (Transform t in transform)
            {
                if (t.gameObject.activeSelf)
                    items.Add(t);
            }
            for (int i = 0; i < items.Count; i++)
            {
                float a = 2 * Mathf.PI * i / items.Count;
                items[i].localPosition = new Vector3(System.MathF.Cos(a) * fDistance, System.MathF.Sin(a) * fDistance, 0);
            }
        }
    }
}
