using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace Net.Galreto.Warbots.Mission
{
    /// <summary>
    /// Full mission snapshot used to build the scene at a given tick.
    /// </summary>
    public class MissionState
    {
        public long Tick; // Номер тика, для которого указаны следующие параметры
        public int MissionTime;

        public List<WarbotStartState> WarBots; // Состояния WarBot'ов, участвующих в миссии
        public List<AborigineStartState> Aborigines; // Состояния аборигенов, участвующих в миссии
        public List<ImpactProperty> Impacts; // Состояния действующих расходников и способностей
        public List<RigStartState> Rigs; // Состояния ригов
        public List<ResourcePointObject> ResourcePoints; // Количество населённых пунктов (типы указаны отдельно)

        public MapRegionType RegionType; // Тип региона, в котором происходит миссия
        public string RegionNameEn; // Название региона на английском языке
        public string RegionNameRu; // Название региона на русском языке

        public string MapId; // Идентификатор карты

        public List<AccountChangesDTO> AccountChanges; // Массив изменений для игроков
        public List<MarkersDTO> Markers; // Массив маркеров

        public List<CharacterManager.MyBox> BonusBoxes; // Массив бонусных коробок


        public List<CharacterManager.Zone> Zones; // Массив зон

        public List<CharacterManager.PowerUpInfo> PowerUps;
        public List<Vector3> PowerUpSpawnPoints;


        public int WaterLevel;

        public MissionState(long tick)
        {
            Tick = tick;
            WarBots = new List<WarbotStartState>();
            Aborigines = new List<AborigineStartState>();
            Impacts = new List<ImpactProperty>();
            Rigs = new List<RigStartState>();
            ResourcePoints = new List<ResourcePointObject>();
            // -1000 serves as the default when the server sends no water level.
            WaterLevel = -1000;
        }
    }
}
