/*
 * A factory type for warbots built on IAbstractFactory, adding a Create overload that takes a
 * warbot model and a flag for icon use.
 */
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace IFactory
{
    #region Warbot

    /// <summary>
    /// Фабрика для варботов.
    /// </summary>
    public class WarbotAbstarctFactory : IAbstractFactory
    {
        #region Constants

        public WarbotAbstarctFactory()
        {
        }

        #endregion Constants

        #region Methods

        public void Create(Net.Galreto.Warbots.Model.Warbot warbot, bool isIcon)
        {
        }
    }
    #endregion Methods

    #endregion Warbot
}
