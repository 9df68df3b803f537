/*
 * Declares the contract that each creature's animation behaviour implements. It works out an
 * AnimationTypes value from the control's state, shots and changed properties, then launches the
 * matching clips. It can also play one named clip at a given speed, start delay and target.
 * ModelId names the model whose clips are used.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Mission;
using UnityEngine;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Serialization;
using Net.Galreto.Warbots.Information;
using Net.Galreto.Warbots.GameObjectFactory;

namespace AnimationManager
{
	public abstract class BaseAborigineAnimation : MonoBehaviour
	{
        public string ModelId;

        public abstract AnimationTypes PlayAnimation();

		public abstract AnimationTypes PlayAnimation(AborigineControl ctrl, List<Shoots> shoots, AborigineDiffProperty diff);

        protected abstract AnimationTypes CaclcAnimation(AborigineControl ctrl, List<Shoots> shoots, AborigineDiffProperty diff);

		protected abstract void LaunchAnimations(AborigineControl ctrl, AnimationTypes action);

        public abstract void PlayOneAnimation(AborigineControl ctrl, string action, GameObject target);

		protected abstract void LaunchAnimation(AborigineControl ctrl, string action, int speed, float timeTobegin, GameObject target);



	}

}
