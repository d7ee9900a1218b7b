/*
 * A MissionItem that, after the base Start, adds a PhysicsHandlerChild to its first child if it
 * has one and otherwise to itself. The handler is initialized with this tree's object and rb.
 */
using UnityEngine;
using Follower;

namespace Follower {
    public class Tree : MissionItem {

        protected override void Start() {
            base.Start();

            if (transform.childCount > 0) {
                var child = transform.GetChild(0).gameObject;
                var phys = child.AddComponent(typeof(PhysicsHandlerChild)) as PhysicsHandlerChild;
                phys.Initialize(gameObject, rb);
            }
            else {
                var phys = gameObject.AddComponent(typeof(PhysicsHandlerChild)) as PhysicsHandlerChild;
                phys.Initialize(gameObject, rb);
            }
        }
    }
}
