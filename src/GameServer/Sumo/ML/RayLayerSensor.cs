/*
 * Casts a fan of sphere rays around the object and turns each hit into a number that identifies
 * the hit layer. The result is a fixed-size observation vector for a learning agent. Awake builds
 * the layer mask and the layer-to-value table, so GetObservation only works after Awake has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameServer.Sumo.ML
{
    public class RayLayerSensor : MonoBehaviour
    {
        [SerializeField] private string[] _layersNames;
        [SerializeField, Range(0, 360)] private float _angle;
        [SerializeField] private RaySetting _raySetting;

        private readonly Dictionary<LayerMask, float> _layerValue = new Dictionary<LayerMask, float>();

        private Transform _transform;
        private float[] _observation;
        private LayerMask _targetLayerMask;

        /// <summary>
        /// The angle is split into Count steps, and the fan is centred on forward. With 90 degrees
        /// and 3 rays, the offset is 30 and the rays point at -30, 0 and 30 degrees, each first
        /// tilted by the pitch angle about the right axis. The same array is returned on every call
        /// and is overwritten by the next one.
        /// </summary>
        public IList<float> GetObservation()
        {
            float angleOffset = _angle / _raySetting.Count;
            Vector3 raySource = _transform.position;
            float currentDegree = -(_raySetting.Count - 1f) * angleOffset * 0.5f;

            Vector3 worldUpAxis = _transform.up;
            Vector3 desiredForwardAxis = _transform.forward;
            Vector3 desiredRightAxis = _transform.right;

            for (int i = 0; i < _raySetting.Count; i++)
            {
                Vector3 desiredDirection = Quaternion.AngleAxis(i * angleOffset + currentDegree, worldUpAxis) * Quaternion.AngleAxis(_raySetting.PitchAngle, desiredRightAxis) * desiredForwardAxis;
                _observation[i] = Cast(raySource, desiredDirection);
            }

            return _observation;
        }

        private void Awake()
        {
            _transform = transform;
            _observation = new float[_raySetting.Count];
            _targetLayerMask = LayerMask.GetMask(_layersNames);

            // Layers get evenly spaced values in the order listed, from 1/n up to 1. With two
            // names, the first maps to 0.5 and the second to 1.
            float step = 1f / _layersNames.Length;
            for (int i = 1; i < _layersNames.Length + 1; i++)
            {
                _layerValue.Add(LayerMask.NameToLayer(_layersNames[i - 1]), i * step);
            }
        }

        private float Cast(Vector3 position, Vector3 direction)
        {
            // Only layers named in the list are in the mask, so any hit always has an entry in the
            // value table.
            if (Physics.SphereCast(position, _raySetting.Radius, direction, out RaycastHit hit, _raySetting.Length, _targetLayerMask))
            {
                return _layerValue[hit.collider.gameObject.layer];
            }

            // -1 marks a ray that hit nothing within Length.
            return -1;
        }

        [System.Serializable]
        private class RaySetting
        {
            [SerializeField, Min(1)] private int _count;
            [SerializeField] private float _radius;
            [SerializeField] private float _length;
            [SerializeField] private float _pitchAngle;

            public int Count => _count;
            public float Radius => _radius;
            public float Length => _length;
            public float PitchAngle => _pitchAngle;
        }
    }
}
