/*
 * Lists the standard method codes, numbered from zero in declaration order, with NONE set to -1.
 */
namespace Xact.Calculations
{
	public enum StandardMethodType
	{
		NONE = -1,
		HRA = 0,
		HRB = 1,
		HRC = 2,
		HRD = 3,
		HRE = 4,
		HRF = 5,
		HRG = 6,
		HRH = 7,
		HRK = 8,
		N15 = 9,
		N30 = 10,
		N45 = 11,
		T15 = 12,
		T30 = 13,
		T45 = 14,
		HB10 = 15,
		HB30 = 16,
		HVF = 17,
		HVNF = 18,
		T036 = 19,
		T034 = 20,
		SHR = 21,
		HK = 22,
		HLD = 23
	}
}
