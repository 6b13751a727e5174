/*
 * Makes an object drift back and forth around its starting position, along the enabled axes,
 * toward random targets within wiggleDist. Start records the start position and picks the first
 * target. Update moves toward the target at speed units per second. Once the position reaches or
 * passes the target in the direction of travel, it calls WiggleTarget, which picks a new target
 * and stores that direction in _pos.
 */
using UnityEngine;

namespace Assets.Scripts.Animations
{
    public class Wiggle : MonoBehaviour
    {


        /// <summary>
        /// True when the target's coordinate sum is larger than the position's, meaning the object
        /// is heading toward larger values. Update uses it to pick which comparison counts as
        /// reaching the target.
        /// </summary>
        private bool _pos;
        public float speed = 0.01f;
        public float wiggleDist = 0.1f;


        public bool wiggleX;
        public bool wiggleY;
        public bool wiggleZ;
        private Vector3 _target;
        private Vector3 _init;


        // Use this for initialization
        void Start()
        {
            _init = transform.position;
            _target = transform.position;
            WiggleTarget();
        }

        // Update is called once per frame
        void Update()
        {

            float step = speed * Time.deltaTime; // calculate distance to move
            transform.position = Vector3.MoveTowards(transform.position, _target, step);

            // Each axis test counts only when that axis is enabled. The early return keeps the
            // second check from acting on the fresh target in the same frame.
            if (transform.position.z >= _target.z && wiggleZ || transform.position.x >= _target.x && wiggleX || transform.position.y >= _target.y && wiggleY)
            {
                if (_pos)
                {
                    WiggleTarget();
                    return;
                }
            }
            if (transform.position.z <= _target.z && wiggleZ || transform.position.x <= _target.x && wiggleX || transform.position.y <= _target.y && wiggleY)
            {
                if (!_pos) WiggleTarget();
            }

        }

        void WiggleTarget()
        {
            // Each enabled axis builds a whole new target from _init, so with several axes enabled
            // only the last one, in the order X, Y, Z, keeps its offset. Example: with an init x
            // of 2 and a wiggleDist of 0.1, the new x lies between 1.9 and 2.1.
            if (wiggleX)
                _target = new Vector3(Random.Range(_init.x - wiggleDist, _init.x + wiggleDist), _init.y, _init.z);

            if (wiggleY)
                _target = new Vector3(_init.x, Random.Range(_init.y - wiggleDist, _init.y + wiggleDist), _init.z);

            if (wiggleZ)
                _target = new Vector3(_init.x, _init.y, Random.Range(_init.z - wiggleDist, _init.z + wiggleDist));

            if (_target.z + _target.x + _target.y > transform.position.z + transform.position.x + transform.position.y)
                _pos = true;
            else
                _pos = false;
        }
    }
}
