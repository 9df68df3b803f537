/*
 * An IAbstractFactory subtype that adds only a constructor.
 */
using UnityEngine;


namespace IFactory
{
    public class ITilefactory : IAbstractFactory
    {
        public ITilefactory()
        {
        }
    }
}
