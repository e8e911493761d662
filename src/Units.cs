/*
 * Turns unit choices into multipliers against SI, built from the foot, inch, pound-force and
 * kilogram-force. Any value a switch does not list, None and the SI unit included, falls to
 * default and gives 1. Moment, Mass and Area have no factor method here.
 */
using System;

/// <summary>
/// Units of the values that components take, and their factors against SI
/// (getForceUnitFactor: units per newton; getForcePerLengthUnitFactor: N/m per unit; GetPressureUnitFactor: units per pascal).
/// None means no conversion.
/// </summary>
public static class Units
{
    public enum Force { None, N, kN, MN, lbf, kip, kgf, tonf, GRAVITATIONALIMPERIAL_kip }
    public enum Moment { None, N_m, kN_m, lbf_ft, kip_in, kip_ft, GRAVITATIONALMETRIC_kgf_m }
    public enum ForcePerLength { None, Nm, kNm, lbfFT, kipFT, GRAVITATIONALIMPERIAL_kip_in }
    public enum Stress { None, Pa, kPa, MPa, GPa, psi, psf, kipIN2, kipFT2, METRIC_kgf_cm2 }
    public enum Mass { None, kg, t, lb, slug }
    public enum Area { None, mm2, cm2, m2, in2, ft2 }

    /// <summary>
    /// Pound-force and kilogram-force in newtons, foot and inch in metres.
    /// </summary>
    const double lbf = 4.4482216152605, ft = 0.3048, inch = 0.0254, kgf = 9.80665;

    public static double getForceUnitFactor(Force unit)
    {
        switch (unit)
        {
            // Multiply a value in newtons by this: 1000 N × 1e-3 gives 1 kN. Both kip values give
            // the same factor.
            case Force.kN: return 1e-3;
            case Force.MN: return 1e-6;
            case Force.lbf: return 1 / lbf;
            case Force.kip:
            case Force.GRAVITATIONALIMPERIAL_kip: return 1 / (1000 * lbf);
            case Force.kgf: return 1 / kgf;
            case Force.tonf: return 1 / (1000 * kgf);
            default: return 1;
        }
    }

    public static double getForcePerLengthUnitFactor(ForcePerLength unit)
    {
        switch (unit)
        {
            // Goes the other way from the force factor, multiplying a value in the unit to get
            // N/m: 2 kN/m × 1e3 gives 2000 N/m.
            case ForcePerLength.kNm: return 1e3;
            case ForcePerLength.lbfFT: return lbf / ft;
            case ForcePerLength.kipFT: return 1000 * lbf / ft;
            case ForcePerLength.GRAVITATIONALIMPERIAL_kip_in: return 1000 * lbf / inch;
            default: return 1;
        }
    }

    public static double GetPressureUnitFactor(Stress unit)
    {
        switch (unit)
        {
            case Stress.kPa: return 1e-3;
            case Stress.MPa: return 1e-6;
            case Stress.GPa: return 1e-9;
            // Multiply a value in pascals by this: 1e6 Pa × (0.0254² / 4.448…) gives about 145
            // psi.
            case Stress.psi: return inch * inch / lbf;
            case Stress.psf: return ft * ft / lbf;
            case Stress.kipIN2: return inch * inch / (1000 * lbf);
            case Stress.kipFT2: return ft * ft / (1000 * lbf);
            case Stress.METRIC_kgf_cm2: return 1e-4 / kgf;
            default: return 1;
        }
    }
}
