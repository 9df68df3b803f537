/*
 * Tracks the research progress of one module and links it to the modules it depends on, all built
 * from a server DTO. Init must run first on each module: it creates the per-grade records and
 * merges in the timing and state from the DTO's research info. AddParents and AddChilds then take
 * the full module list and link modules in both directions by module ID and required grade. The
 * other queries read grade states across those links to decide whether a grade is researched,
 * researching, available or unavailable. InfoGrade works out how much research time is left.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;

namespace Net.Galreto.Warbots.Research
{
    public class ResearchInfoModule
    {
        public string ModuleId;
        public string Name;
        public string Description;
        public ModuleInfoDTO ModuleResearchInfoDto;
        public List<InfoGrade> InfoGrades;
        public List<Parent> Parents;
        public List<Child> Children;
        public TierEnum Tier;

        public void Init(ModuleInfoDTO moduleResearchInfoDto)
        {
            Parents = null;
            Children = null;
            InfoGrades = new List<InfoGrade>();
            Parents = new List<Parent>();
            Children = new List<Child>();
            ModuleResearchInfoDto = moduleResearchInfoDto;
            var grades = moduleResearchInfoDto.Grades;
            var gradesResearchInfo = moduleResearchInfoDto.GradesResearchInfo;
            ModuleId = moduleResearchInfoDto.ModuleId;
            Tier = StaticPropertiesItem.GetModule(ModuleId).Tier;

            if (grades != null)
                foreach (var grade in grades)
                {
                    // Grades that are null or have no Id get no record, so GetInfoGrade returns
                    // null for them.
                    if (grade == null) continue;
                    if(grade.Id == null) continue;
                    InfoGrades.Add(new InfoGrade() {grade = grade}) ;
                }

            if (gradesResearchInfo != null)
            foreach (GradeResearchInfo griDTO in gradesResearchInfo)
            {
                // Entries are matched to records by grade. GradeId must have a value, since .Value
                // throws on an empty nullable. Entries for grades with no record are skipped, and
                // grades with no entry keep their fields' default values.
                var infoGrade =GetInfoGrade(griDTO.GradeId.Value);
                if (infoGrade == null) continue;
                // -1 marks a missing time, and GetLastTimeResearch leaves such values out.
                infoGrade.ResearchStartTimestamp = griDTO.ResearchStartTimestamp.HasValue
                    ? griDTO.ResearchStartTimestamp.Value
                    : -1;
                infoGrade.ResearchProcessedTime = griDTO.ResearchProcessedTime.HasValue
                    ? griDTO.ResearchProcessedTime.Value
                    : -1;
                // A present start time is shifted by PlayerContext.ServerTime; for example, a DTO
                // value of 120 with a server time of 1000 is stored as 1120.
                if( infoGrade.ResearchStartTimestamp != -1)
                    infoGrade.ResearchStartTimestamp += PlayerContext.ServerTime;
                // A missing state reads as UNAVAILABLE.
                infoGrade.gradeState = griDTO.State.HasValue ? griDTO.State.Value : GradeState.UNAVAILABLE;
            }
        }

        /// <summary>
        /// Returns the first record whose grade matches, or null when none does. Init must have
        /// run, so that InfoGrades exists.
        /// </summary>
        public InfoGrade GetInfoGrade(GradeEnum gradeId)
        {
            return InfoGrades.Find(go => go.grade.Id == gradeId);
        }

        /// <summary>
        /// The first parent, in the dependency order AddParents uses, is the one the armor checks
        /// follow. Returns null when there is none.
        /// </summary>
        public Parent GetParentArmor()
        {
            if (Parents == null)
            {
                return null;
            }
            return Parents.Count > 0 ? Parents[0] : null;
        }

        /// <summary>
        /// For each dependency of this module, this links the first module in the list with the
        /// same ModuleId. A matching dependency without a grade adds nothing, and a dependency with
        /// no matching module is skipped. Parents is appended to rather than cleared, so each call
        /// after Init adds the links again.
        /// </summary>
        public void AddParents(List<ResearchInfoModule> module)
        {
            if (ModuleResearchInfoDto == null || ModuleResearchInfoDto.ModuleDependencies == null) return;
            foreach (ModuleDependence d in ModuleResearchInfoDto.ModuleDependencies)
            {
                foreach (ResearchInfoModule m in module)
                {
                    if (d.ModuleId != m.ModuleId) continue;
                    if (!d.Grade.HasValue) break;
                    Parents.Add(new Parent {parent = m, gradeEnum = d.Grade.Value});
                    break;
                }
            }
        }

        /// <summary>
        /// Scans every module for dependencies on this one. A dependency on this module with no
        /// grade adds no child.
        /// </summary>
        public void AddChilds(List<ResearchInfoModule> modules)
        {
            Children = new List<Child>();
            if (ModuleResearchInfoDto == null) return;
            foreach (ResearchInfoModule m in modules)
            {
                // Every module in the list must already have run Init, since its DTO is read here.
                if (m.ModuleResearchInfoDto.ModuleDependencies == null) continue;
                foreach (ModuleDependence d in m.ModuleResearchInfoDto.ModuleDependencies)
                {
                    if (d.ModuleId == ModuleId && d.Grade.HasValue)
                        Children.Add(new Child {gradeEnum = d.Grade.Value, child = m});
                }
            }
        }

        /// <summary>
        /// True when every parent passes its own parameterless IsComplete, meaning the parent's own
        /// dependencies are met, and the parent's DTO is ProductionReady. Also true when there are
        /// no parents.
        /// </summary>
        public bool IsCompleteParent()
        {
            var result = true;
            foreach (Parent p in Parents)
            {
                if (!p.parent.IsComplete())
                {
                    result = false;
                    break;
                }
                if (!p.parent.ModuleResearchInfoDto.ProductionReady)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// True when each parent has the grade this module requires in the RESEARCHED state; also
        /// true when there are no parents.
        /// </summary>
        public bool IsComplete()
        {
            var result = true;
            foreach (Parent p in Parents)
            {
                if (!p.parent.IsComplete(p.gradeEnum))
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first record, in grade order, whose state is RESEARCHING, or null when none
        /// is.
        /// </summary>
        public InfoGrade GetResearchingGrade()
        {
            if (InfoGrades == null)
            {
                return null;
            }
            foreach (var grade in InfoGrades)
            {
                if (grade == null)
                {
                    continue;
                }
                if (grade.gradeState == GradeState.RESEARCHING)
                {
                    return grade;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up this module's own record for the grade, so that grade must have a record.
        /// </summary>
        public bool IsComplete(GradeEnum gradeEnum)
        {
            return GetInfoGrade(gradeEnum).gradeState == GradeState.RESEARCHED;
        }

        // Проверяем изучается ли сейчас модуль
        public bool IsResearchingArmor()
        {
            var p = GetParentArmor();
            if (p == null) return false;
            // Reads the required grade on the parent, not any grade of this module.
            return p.parent.GetInfoGrade(p.gradeEnum).gradeState == GradeState.RESEARCHING;
        }

        // Проверяем доступен или нет данный ГРЭЙД, например G1_2 доступен если G1_1 уже исследован и текущий GradeState.AVAILABLE
        public GradeState IsResearchingArmorGrade()
        {
            // The result describes the parent's required grade, checked in this order: researched,
            // then researching, then availability. For example, if this module needs B at grade g
            // and B needs A at grade h, then while g is neither researched nor researching the
            // result is AVAILABLE once A's grade h is researched, and UNAVAILABLE before that.
            var p = GetParentArmor(); // тот модуль от которого зависим
            if (p == null)
            {
                return GradeState.UNAVAILABLE;
            }

            if (p.parent.IsComplete(p.gradeEnum)) // Проверяем полность ли исследован модуль 
            {
                return GradeState.RESEARCHED;
            }
            if (p.parent.GetInfoGrade(p.gradeEnum).gradeState == GradeState.RESEARCHING) // Проверяем не исследуется ли этот модуль
            {
                return GradeState.RESEARCHING;
            }
            if (p.parent.Parents.Count <= 0) // Проверяем есть ли зависимости. Если нет то модуль доступен всегд 
            {
                return GradeState.AVAILABLE;
            }

            // Reached only when the parent has parents, so its first parent exists to check.
            var parentP = p.parent.GetParentArmor();
            if (parentP.parent.IsComplete(parentP.gradeEnum)) // модуль доступен если разработан предыдущей грейт
            {
                return GradeState.AVAILABLE;
            }
            return GradeState.UNAVAILABLE; // если не все условия не выполнены модуль не доступен
        }


        /// <summary>
        /// True when any grade of this module is RESEARCHING.
        /// </summary>
        public bool IsResearchingWeapon()
        {
            var isResearching = false;
            foreach (InfoGrade infoGrade in InfoGrades)
            {
                if (infoGrade.gradeState == GradeState.RESEARCHING)
                {
                    isResearching = true;
                    break;
                }
            }
            return isResearching;
        }

        /// <summary>
        /// Gives the same result as IsResearchingArmorGrade.
        /// </summary>
        public GradeState ModuleStateArmor()
        {
            return IsResearchingArmorGrade();
        }

        /// <summary>
        /// Same test as IsComplete(): every parent must have its required grade RESEARCHED, and the
        /// result is true when there are no parents.
        /// </summary>
        public bool WeaponIsReady()
        {
            var isReady = true;
            foreach (Parent p in Parents)
            {
                if (!p.parent.IsComplete(p.gradeEnum))
                {
                    isReady = false;
                    break;
                }
            }

            return isReady;
        }

        /// <summary>
        /// The first grade of each line (1_1, 2_1 and 3_1) opens when the parents are ready; any
        /// other grade opens when the grade before it is researched. The grade's own RESEARCHED or
        /// RESEARCHING state takes precedence over availability.
        /// </summary>
        public GradeState GradeStateWeapon(GradeEnum grade)
        {
            var isComplited = false;
            var isResearching = GetInfoGrade(grade).gradeState == GradeState.RESEARCHING;
            var isResearched = GetInfoGrade(grade).gradeState == GradeState.RESEARCHED;
            if (grade == GradeEnum.GRADE_1_1 ||
                grade == GradeEnum.GRADE_2_1 || grade == GradeEnum.GRADE_3_1)
            {
                isComplited = WeaponIsReady();
            }
            else
            {
                // grade - 1 is the enum member with the next lower underlying value. The enum must
                // declare each line's grades in order, one apart, for this to name the previous
                // grade.
                isComplited = GetInfoGrade(grade - 1).gradeState == GradeState.RESEARCHED;
            }

            if (isResearched)
            {
                return GradeState.RESEARCHED;
            }
            if (isResearching)
            {
                return GradeState.RESEARCHING;
            }
            if (isComplited)
            {
                return GradeState.AVAILABLE;
            }
            return GradeState.UNAVAILABLE;
        }
    }

    /// <summary>
    /// The module this one depends on, with the grade of that module that must be researched.
    /// </summary>
    public class Parent
    {
        public ResearchInfoModule parent;
        public GradeEnum gradeEnum;
    }

    /// <summary>
    /// A module that depends on this one, with the grade of this module it requires.
    /// </summary>
    public class Child
    {
        public ResearchInfoModule child;
        public GradeEnum gradeEnum;
    }

    public class InfoGrade
    {
        public GradeState gradeState;
        public long ResearchStartTimestamp;
        public long ResearchProcessedTime;
        public Grade grade;
        public string Name;
        public string Description;

        /// <summary>
        /// Time left is grade.ResearchTime minus the time elapsed since the start plus
        /// ResearchProcessedTime, with any -1 counted as nothing. For example, ResearchTime 600,
        /// start 1000, now 1100 and processed 50 give 600 - 150 = 450. Once the time used passes
        /// ResearchTime, the result goes negative.
        /// </summary>
        public long GetLastTimeResearch()
        {
            var researchTime = 0f;
            if ( ResearchStartTimestamp != -1)
            {
                var researchStartTime = ResearchStartTimestamp;
                var currentTime = DateTimeExt.ToUnixTime(DateTime.UtcNow);
                researchTime = currentTime - researchStartTime;
            }
            researchTime += ResearchProcessedTime != -1 ? ResearchProcessedTime : 0;
            
            return (long) (grade.ResearchTime - researchTime);
        }
    }
}
