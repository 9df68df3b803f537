/*
 * Nine grades named by two digits, GRADE_1_1 at 0 through GRADE_3_3 at 8.
 */
using Net.Galreto.Warbots;

namespace Net.Galreto.Warbots.Model
{
	public enum GradeEnum
	{
		GRADE_1_1,
		GRADE_1_2,
		GRADE_1_3,
		GRADE_2_1,
		GRADE_2_2,
		GRADE_2_3,
		GRADE_3_1,
		GRADE_3_2,
		GRADE_3_3
	}
}
