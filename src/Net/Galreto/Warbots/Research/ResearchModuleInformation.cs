/*
 * Flattens one of five module DTO kinds (scanner, hand, body, chasis, gun) into a single set of
 * fields. The constructor clears every DTO reference. A caller sets one of them and then calls
 * Init, which copies the shared fields plus that kind's own fields. Fields the chosen kind lacks
 * keep their defaults, so the nullable ones stay null.
 */
using System;
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace Net.Galreto.Warbots.Research
{
    public class ResearchModuleInformation
    {
        public string Id;
        public int InitHitPoints;
        public int Weight;
        public AttackResistence AttackResistence;
        public ProduceCost ProduceCost;
        public int ViewRange;
        public float? BodyRotateSpeed;
        public float? ChasisRotateSpeed;
        public int? RoadSpeed;
        public int? LoadLimit;
        public float? Traverse;
        public float? RateOfFire;
        public WeaponDamageKind? DamageKind;
        public int? MaxDamage;
        public int? Dispersion;
        public int? MaxAttackDistance;
        public int? MinAttackDistance;
        public GunType? Type;
        public ScannerModuleDTO scannerModuleDto;
        public HandModuleDTO handModuleDto;
        public BodyModuleDTO bodyModuleDto;
        public ChasisModuleDTO chasisModuleDto;
        public GunModuleDTO gunModuleDto;

        public ResearchModuleInformation()
        {
            // Id starts empty, so an instance whose Init finds no DTO still has a non-null Id.
            Id = String.Empty;
            scannerModuleDto = null;
            handModuleDto = null;
            bodyModuleDto = null;
            chasisModuleDto = null;
            gunModuleDto = null;
        }

        /// <summary>
        /// Checks the DTOs in a fixed order (scanner, hand, body, chasis, gun) and copies only from
        /// the first one that is set; any later ones are ignored. With none set, nothing changes.
        /// Fields are only assigned, never cleared, so a second Init with a different kind keeps
        /// the values the new kind does not set.
        /// </summary>
        public void Init()
        {
            if (scannerModuleDto != null)
            {
                Id = scannerModuleDto.Id;
                Weight = scannerModuleDto.Weight;
                InitHitPoints = scannerModuleDto.InitHitPoints;
                AttackResistence = scannerModuleDto.AttackResistence;
                ProduceCost = scannerModuleDto.ProduceCost;
                // ViewRange is filled only for scanners and stays 0 for every other kind.
                ViewRange = scannerModuleDto.ViewRange;
            }
            else if (handModuleDto != null)
            {
                Id = handModuleDto.Id;
                Weight = handModuleDto.Weight;
                InitHitPoints = handModuleDto.InitHitPoints;
                AttackResistence = handModuleDto.AttackResistence;
                ProduceCost = handModuleDto.ProduceCost;
            }
            else if (bodyModuleDto != null)
            {
                Id = bodyModuleDto.Id;
                Weight = bodyModuleDto.Weight;
                InitHitPoints = bodyModuleDto.InitHitPoints;
                AttackResistence = bodyModuleDto.AttackResistence;
                ProduceCost = bodyModuleDto.ProduceCost;
                // Among the optional stats, body DTOs supply only BodyRotateSpeed, so
                // ChasisRotateSpeed stays null.
                BodyRotateSpeed = bodyModuleDto.BodyRotateSpeed;
            }
            else if (chasisModuleDto != null)
            {
                Id = chasisModuleDto.Id;
                Weight = chasisModuleDto.Weight;
                InitHitPoints = chasisModuleDto.InitHitPoints;
                AttackResistence = chasisModuleDto.AttackResistence;
                ProduceCost = chasisModuleDto.ProduceCost;
                ChasisRotateSpeed = chasisModuleDto.ChasisRotateSpeed;
                // Chasis DTOs also set BodyRotateSpeed, so both rotation speeds can be present at
                // once.
                BodyRotateSpeed = chasisModuleDto.BodyRotateSpeed;
                RoadSpeed = chasisModuleDto.RoadSpeed;
                LoadLimit = chasisModuleDto.LoadLimit;
            }
            else if (gunModuleDto != null)
            {
                Id = gunModuleDto.Id;
                Weight = gunModuleDto.Weight;
                InitHitPoints = gunModuleDto.InitHitPoints;
                AttackResistence = gunModuleDto.AttackResistence;
                ProduceCost = gunModuleDto.ProduceCost;
                Traverse = gunModuleDto.Traverse;
                RateOfFire = gunModuleDto.RateOfFire;
                DamageKind = gunModuleDto.DamageKind;
                MaxDamage = gunModuleDto.MaxDamage;
                Dispersion = gunModuleDto.Dispersion;
                MaxAttackDistance = gunModuleDto.MaxAttackDistance;
                MinAttackDistance = gunModuleDto.MinAttackDistance;
                Type = gunModuleDto.Type;
            }
        }
    }
}
