/*
 * Computes PLN amounts from the employer and employee form fields and writes them to the results
 * view. RefreshPublic totals the employer columns into AL8 and AM8 and derives AH51. Refresh calls
 * it first, reads every field through the Get overloads, computes each section in turn, and writes
 * the text with "{0:N} PLN". The employee's working-time share is added to one employer column
 * chosen by the S3–S6 and health toggles, giving the adjusted totals aluo12 and AV11 that most
 * later gates use. Reading an input field through Get can also rewrite that field's text.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class CalculatorProcessor
{
    /// <summary>
    /// The Views instance passed to the constructor; every read and write below goes through its
    /// employerView, employeeView and resultsView.
    /// </summary>
    Views v;

    /// <summary>
    /// These keep their default values (false and 0) until RefreshPublic runs; Refresh calls it
    /// before anything reads them.
    /// </summary>
    public bool AH51;
    public float AL8, AM8;

    public CalculatorProcessor(Views v)
    {
        this.v = v;
    }

    public void RefreshPublic()
    {
        // AL8 is the sum of columns C12 to H12 rounded to two places, and AM8 adds B12 unrounded;
        // C12 = 1.5, D12 = 2 and B12 = 10 give AL8 = 3.5 and AM8 = 13.5.
        AL8 = Round(Get(v.employerView.C12) + Get(v.employerView.D12) + Get(v.employerView.E12) +
                Get(v.employerView.F12) + Get(v.employerView.G12) + Get(v.employerView.H12), 2);
        AM8 = AL8 + Get(v.employerView.B12);

        // AH51 =IF(AND(A32 = WARTOŚĆ_PRAWDA; L35 = WARTOŚĆ_PRAWDA; A36 = WARTOŚĆ_FAŁSZ); WARTOŚĆ_PRAWDA; WARTOŚĆ_FAŁSZ)
        var A32 = Get(v.employerView.A32);
        var L35 = Get(v.employeeView.L35);
        var A36 = Get(v.employerView.A36);
        AH51 = A32 && L35 && !A36;
        Debug.Log($"A32 true {A32}");
        Debug.Log($"L35 true {L35}");
        Debug.Log($"A36 false {A36}");
        Debug.Log($"-------- AH51 {AH51}");
    }

    /// <summary>
    /// AL8, AM8 and AH51 feed the gates below, so RefreshPublic has to run before any of them is
    /// read.
    /// </summary>
    public void Refresh()
    {
        RefreshPublic();

        // Rewrites T38 into the range 28–31 and T37 into the range 1 to T38 (at most 31), so the
        // later ratio T37 / T38 lies between 0 and 1; T38 = 35 becomes 31 and T37 = 0 becomes 1.
        v.employeeView.T38.text = Mathf.Clamp(Get(v.employeeView.T38), 28, 31).ToString();
        v.employeeView.T37.text = Mathf.Clamp(Get(v.employeeView.T37), 1, Mathf.Min(31, Get(v.employeeView.T38))).ToString();

        // Writes the absolute value back into AC2 and each Z result field, so a typed "-12" is
        // read as 12 from here on.
        v.resultsView.AC2.text = Mathf.Abs(Get(v.resultsView.AC2)).ToString();
        v.resultsView.Z12.text = Mathf.Abs(Get(v.resultsView.Z12)).ToString();
        v.resultsView.Z13.text = Mathf.Abs(Get(v.resultsView.Z13)).ToString();
        v.resultsView.Z14.text = Mathf.Abs(Get(v.resultsView.Z14)).ToString();
        v.resultsView.Z15.text = Mathf.Abs(Get(v.resultsView.Z15)).ToString();
        v.resultsView.Z16.text = Mathf.Abs(Get(v.resultsView.Z16)).ToString();
        v.resultsView.Z17.text = Mathf.Abs(Get(v.resultsView.Z17)).ToString();
        v.resultsView.Z19.text = Mathf.Abs(Get(v.resultsView.Z19)).ToString();
        v.resultsView.Z20.text = Mathf.Abs(Get(v.resultsView.Z20)).ToString();
        v.resultsView.Z21.text = Mathf.Abs(Get(v.resultsView.Z21)).ToString();
        v.resultsView.Z22.text = Mathf.Abs(Get(v.resultsView.Z22)).ToString();
        v.resultsView.Z24.text = Mathf.Abs(Get(v.resultsView.Z24)).ToString();
        v.resultsView.Z25.text = Mathf.Abs(Get(v.resultsView.Z25)).ToString();

        // ==================================== AA5

        float ak16du = Round(Get(v.employerView.C16) + Get(v.employerView.D16) + Get(v.employerView.E16) +
            Get(v.employerView.F16) + Get(v.employerView.G16) + Get(v.employerView.H16), 2);
        // ak16du and ak16fin do for the row-16 columns what AL8 and AM8 do for row 12.
        float ak16fin = ak16du + Get(v.employerView.B16);
        // When AM8 is under 25, or any of the toggles A2, A3 or A28 is on, aag forces AA53 to 0.
        bool aag = AM8 < 25 || Get(v.employerView.A2) || Get(v.employerView.A3) || Get(v.employerView.A28);

        // Each ratio is 0 when its denominator is 0, so an empty row gives 0 rather than NaN. In
        // al16duwytz the row sum counts twice, C16 five times and E16 four times. In almzoda the
        // row sum counts once, C12 four times and E12 three times.
        float al16duwytz = ak16fin == 0 ? 0 : (ak16du * 2 + Get(v.employerView.C16) * 3 + Get(v.employerView.E16) * 2) / ak16fin;
        float almzoda = AM8 == 0 ? 0 : (AL8 + Get(v.employerView.C12) * 3 + Get(v.employerView.E12) * 2) / AM8;

        // ag16 is the shortfall below 2% scaled by AM8, floored at 0. ah16 multiplies it by T41
        // and 0.4065 and rounds to a whole number.
        float ag16 = Mathf.Max(0, (0.02f - almzoda - al16duwytz) * AM8);
        float ah16 = Mathf.Max(0, Mathf.Round(ag16 * Get(v.employeeView.T41) * 0.4065f));
        Debug.Log(AM8);
        // ai16 is the shortfall below 6% of AM8 after the weighted columns. For example, AM8 = 30,
        // AL8 = 1 and C12 = E12 = 0 give 1.8 − 1 = 0.8; with T41 = 1000, aj16 = round(325.2) =
        // 325.
        float ai16 = Mathf.Max(0, 0.06f * AM8 - AL8 - 3 * Get(v.employerView.C12) - 2 * Get(v.employerView.E12));
        float aj16 = Mathf.Max(0, Mathf.Round(ai16 * Get(v.employeeView.T41) * 0.4065f));

        // A4 picks the 2% result ah16 over the 6% result aj16, and the chosen value is multiplied
        // by AC2; the text goes to resultsView.Z5.
        float AA53 = aag ? 0 : (Get(v.employerView.A4) ? Get(v.resultsView.AC2) * ah16 : Get(v.resultsView.AC2) * aj16);
        v.resultsView.Z5.text = string.Format("{0:N} PLN", AA53);







        // ==================================== AA6
        bool L28 = Get(v.employerView.A4) && Get(v.employeeView.L28);
        // The share is T37 / T38 × T39 rounded to two places; T37 = 15, T38 = 30 and T39 = 1 give
        // 0.5. Since == binds tighter than |, the test is (T38 == 0) | L28, and when it holds the
        // dividing branch is not evaluated and the share is 0.
        float ab3ab4spełnionywymiarczasupracy = Get(v.employeeView.T38) == 0 | L28 ? 0 : Round(Get(v.employeeView.T37) / Get(v.employeeView.T38) * Get(v.employeeView.T39),2);

        // AF28 holds when NiemaSchorz is off or any of L7, L9 or L10 is on; it decides which
        // column of each pair (C/D and E/F) receives the share.
        bool AF28 = !Get(v.employeeView.NiemaSchorz) || Get(v.employeeView.L7) || Get(v.employeeView.L9) || Get(v.employeeView.L10);

        float D12, E12, F12, G12, H12, I12;
        // Each adjusted column copies its employer input and adds the share when its selector
        // holds. S3 feeds C12 or D12 and S4 feeds E12 or F12, depending on AF28; S5 feeds G12 and
        // S6 feeds H12. Each result is named one letter after its source, so D12 here is C12 plus
        // the share.
        D12 = (Get(v.employeeView.S3) & AF28) ? Get(v.employerView.C12) + ab3ab4spełnionywymiarczasupracy : Get(v.employerView.C12);
        E12 = (Get(v.employeeView.S3) && !AF28) ? Get(v.employerView.D12) + ab3ab4spełnionywymiarczasupracy : Get(v.employerView.D12);
        F12 = (Get(v.employeeView.S4) & AF28) ? Get(v.employerView.E12) + ab3ab4spełnionywymiarczasupracy : Get(v.employerView.E12);
        G12 = (Get(v.employeeView.S4) && !AF28) ? Get(v.employerView.F12) + ab3ab4spełnionywymiarczasupracy : Get(v.employerView.F12);
        H12 = Get(v.employeeView.S5) ? Get(v.employerView.G12) + ab3ab4spełnionywymiarczasupracy : Get(v.employerView.G12);
        I12 = Get(v.employeeView.S6) ? Get(v.employerView.H12) + ab3ab4spełnionywymiarczasupracy : Get(v.employerView.H12);

        // aluo12 and AV11 are the adjusted counterparts of AL8 and AM8, and aapit applies aag's
        // zeroing rule to AV11.
        float aluo12 = Round(D12 + E12 + F12 + G12 + H12 + I12, 2);
        float aq12 = Get(v.employerView.B12);
        float AV11 = aluo12 + aq12;
        bool aapit = (AV11) < 25 || Get(v.employerView.A2) || Get(v.employerView.A3) || Get(v.employerView.A28);

        // This share has no T39 factor and is nonzero only when L28 holds, the reverse of the
        // row-12 share's condition, so at most one of the two shares is nonzero.
        float ab3ab4spełnionywymiarczasupracyna10lat = Get(v.employeeView.T38) == 0 || !L28 ? 0 : Round(1 * Get(v.employeeView.T37) / Get(v.employeeView.T38), 2);

        float P16, Q16, R16, S16, T16, U16;
        // Uses the same column selection as the row-12 block, applied to C16–H16 with the row-16
        // share.
        P16 = (Get(v.employeeView.S3) & AF28) ? Get(v.employerView.C16) + ab3ab4spełnionywymiarczasupracyna10lat : Get(v.employerView.C16);
        Q16 = (Get(v.employeeView.S3) && !AF28) ? Get(v.employerView.D16) + ab3ab4spełnionywymiarczasupracyna10lat : Get(v.employerView.D16);
        R16 = (Get(v.employeeView.S4) & AF28) ? Get(v.employerView.E16) + ab3ab4spełnionywymiarczasupracyna10lat : Get(v.employerView.E16);
        S16 = (Get(v.employeeView.S4) && !AF28) ? Get(v.employerView.F16) + ab3ab4spełnionywymiarczasupracyna10lat : Get(v.employerView.F16);
        T16 = Get(v.employeeView.S5) ? Get(v.employerView.G16) + ab3ab4spełnionywymiarczasupracyna10lat : Get(v.employerView.G16);
        U16 = Get(v.employeeView.S6) ? Get(v.employerView.H16) + ab3ab4spełnionywymiarczasupracyna10lat : Get(v.employerView.H16);

        float ALV12 = Round(P16 + Q16 + R16 + S16 + T16 + U16, 2);
        float AS12 = Get(v.employerView.B16) + ALV12;

        // These are the AA5 weighted ratios on the adjusted columns, rounded to four places, with
        // the same weights and the same fallback to 0 when the denominator is 0.
        float al12duwytzwysz6 = AS12 == 0 ? 0 : Round((ALV12 * 2 + P16 * 3 + R16 * 2) / AS12, 4);
        float seventwentyeight = AV11 == 0 ? 0 : Round((aluo12 + 3 * D12 + 2 * F12) / AV11, 4);

        // Same 2% and 6% shortfall formulas as the AA5 section, computed on the adjusted totals.
        float ag12 = Mathf.Max(0, (0.02f - seventwentyeight - al12duwytzwysz6) * AV11);
        float ah12 = Mathf.Max(0, Mathf.Round(ag12 * 0.4065f * Get(v.employeeView.T41)));
        float ai12 = Mathf.Max(0, 0.06f * AV11 - aluo12 - 3 * D12 - 2 * F12);
        float aj12 = Mathf.Max(0, Mathf.Round(ai12 * 0.4065f * Get(v.employeeView.T41)));

        // Uses the same A4 choice and AC2 multiplier as AA53; the text goes to resultsView.AA5.
        float AA6 = aapit ? 0 : (Get(v.employerView.A4) ? Get(v.resultsView.AC2) * ah12 : Get(v.resultsView.AC2) * aj12);

        v.resultsView.AA5.text = string.Format("{0:N} PLN", AA6);




        // ==================================== X7
        float aq7 = 0;
        // The first matching branch sets the rate applied to T41: 1.626 for S3 with AF28,
        // 1.2195001 for S4 with AF28, and 0.4065 for S5, S6 or no AF28, else 0. With S3, AF28, T41
        // = 1000 and AC2 = 12, aq7 = 1626 and X7 = 19512.
        float aq8 = Get(v.employeeView.T41);
        if (Get(v.employeeView.S3) & AF28) {
            aq7 = 1.626f * aq8;
        } else if (Get(v.employeeView.S4) & AF28) {
            aq7 = 1.2195001f * aq8;
        } else if (Get(v.employeeView.S5) || Get(v.employeeView.S6) || !AF28) {
            aq7 = 0.4065f * aq8;
        }

        // aq7 is rounded to two places before the multiplication by AC2; the text goes to
        // resultsView.AA6.
        float X7 = Get(v.resultsView.AC2) * Round(aq7, 2);

        v.resultsView.AA6.text = string.Format("{0:N} PLN", X7);



        // ==================================== AA7
        //Value used later on: als7

        float als7 = Get(v.employeeView.T44) * Get(v.resultsView.AC2);
        // als7 is T44 × AC2, and Y7 holds the same value under the name the AA9 cap uses; Z8 and
        // Z9 both show it.
        float Y7 = als7;
        v.resultsView.Z8.text = string.Format("{0:N} PLN", als7);
        v.resultsView.Z9.text = string.Format("{0:N} PLN", Y7);

        // ==================================== AA8

        bool P28 = !Get(v.employeeView.NiemaSchorz);
        // The same share as ab3ab4spełnionywymiarczasupracy but rounded to three places. P28 holds
        // when NiemaSchorz is off.
        float aa3 = Get(v.employeeView.T38) == 0 | L28 ? 0 : Round(Get(v.employeeView.T37) / Get(v.employeeView.T38) * Get(v.employeeView.T39),3);


        float pp, wmwra, zv, oo, w, gh;

        // Each candidate pairs L4 or L3 with S3, S4 or S5 and with P28 on or off, and scales aa3
        // by a fixed rate. It is 0 when its condition fails; uv, yz, cd and ef are 0 in every
        // case.
        pp = P28 && Get(v.employeeView.S3) && Get(v.employeeView.L4) ? aa3 * 2400 : 0;
        wmwra = Get(v.employeeView.L4) && Get(v.employeeView.S3) && !P28 ? aa3 * 1800 : 0;
        zv = (Get(v.employeeView.L4) && Get(v.employeeView.S4)) && P28 ? aa3 * 1725 : 0;
        oo = Get(v.employeeView.L4) && Get(v.employeeView.S4) && !P28 ? aa3 * 1125 : 0;
        w = (Get(v.employeeView.L4) && Get(v.employeeView.S5)) && P28 ? aa3 * 1050 : 0;
        gh = Get(v.employeeView.L4) && Get(v.employeeView.S5) && !P28 ? aa3 * 450 : 0;

        float jk, qs, uv, yz, cd, ef;

        jk = (Get(v.employeeView.L3) && Get(v.employeeView.S3)) && P28 ? aa3 * 2400 : 0;
        qs = Get(v.employeeView.L3) && Get(v.employeeView.S3) && !P28 ? aa3 * 1800 : 0;
        uv = (Get(v.employeeView.L3) && Get(v.employeeView.S4)) && P28 ? aa3 * 0 : 0;
        yz = 0;
        cd = 0;
        ef = 0;

        // The largest candidate wins; yz is always 0, so aavar is never negative.
        float aavar = Mathf.Max(new float[] { pp, wmwra, zv, oo, w, gh, jk, qs, uv, yz, cd, ef });

        float aa1 = .75f * Get(v.employeeView.T44);
        float aa2 = Mathf.Max(0, Get(v.employeeView.T44) - Get(v.employeeView.T45));

        float cc2 = .9f * Get(v.employeeView.T44);

        // aa is capped at 75% of T44 when A32 is on and 90% otherwise, and also at T44 − T45
        // floored at 0. For example, aavar = 2400, T44 = 3000, T45 = 0 with A32 on gives min(2400,
        // 2250, 3000) = 2250.
        float aa = Get(v.employerView.A32) ? Mathf.Min(new float[]{ aavar, aa1, aa2 }) : Mathf.Min(new float[]{ aavar, cc2, aa2 });

        // AJ23, which later sections reuse, holds when any of A33, L34 or A36 is on, or when A32,
        // A47 and A29 are all on.
        bool AJ23 = Get(v.employerView.A33) || Get(v.employeeView.L34) || Get(v.employerView.A36) || Get(v.employerView.A36) ||
            (Get(v.employerView.A32) && Get(v.employerView.A47) && Get(v.employerView.A29));
        bool AF10 = Get(v.employerView.F43) > Get(v.employerView.B43) || Get(v.employeeView.L59) || Get(v.employeeView.S29);
        bool AM11 = Get(v.employerView.A25);
        bool AN11 = Get(v.employerView.A52);
        bool L29 = Get(v.employeeView.L29);
        // AJ11 also needs AV11 > 0. When AV11 is 25 or more, aluo12 / AV11 rounded to three places
        // must reach 0.06; AV11 = 50 with aluo12 = 4 gives 0.08 and passes.
        bool AJ11 = (AM11 && (!AH51 || AN11)) && AJ23 && L29 && AF10 && (AV11 > 0 && (AV11 < 25 || (AV11 >= 25 && Round(aluo12 / AV11, 3) >= 0.06f)));
        float aa8 = Get(v.resultsView.AC2) * aa * (AJ11 ? 1 : 0);
        v.resultsView.AA8.text = string.Format("{0:N} PLN", aa8);


        // ==================================== AA9
        bool AJ22 = AH51 == false || Get(v.employerView.A62);
        bool AN9 = AJ22 && Get(v.employeeView.S29) && Get(v.employeeView.L19) && L29 && AM8 > 3 && Get(v.employerView.A7);

        // The per-period amount is min(T42 × share, Y7), and the multiplier is AC2 capped at 6.
        // With AC2 = 12, share 1, T42 = 500 and Y7 = 3000 the result is 6 × 500 = 3000; AC2 = 4
        // gives 4 × 500.
        float aa9 = Get(v.resultsView.AC2) > 6 ? (AN9 ? 6 : 0) * (Mathf.Min(Get(v.employeeView.T42) * ab3ab4spełnionywymiarczasupracy, Y7)) : Get(v.resultsView.AC2) * (AN9 ? 1 : 0) * (Mathf.Min(Get(v.employeeView.T42) * ab3ab4spełnionywymiarczasupracy, Y7));
        v.resultsView.AA9.text = string.Format("{0:N} PLN", aa9);

        // ==================================== AA12
        float aq11 = Get(v.employeeView.S5) || Get(v.employeeView.S6) || Get(v.employeeView.L48) ? 8 * ab3ab4spełnionywymiarczasupracy : 7 * ab3ab4spełnionywymiarczasupracy;

        // aq11 above is 8 × the share when S5, S6 or L48 is on and 7 × the share otherwise. The
        // factor min(aq11, 8, 1.6) / aq11 scales T42 down: share 1 and aq11 = 7 give T42 × 1.6 /
        // 7.
        bool AJ25 = AH51 == false || Get(v.employerView.A56);
        // aq11 is 0 when the working-time share is 0; the capped amount is then 0 instead of the
        // NaN that the division would give.
        float aa12 = (AJ25 && AJ23 && Get(v.employeeView.L24) && L29 && AV11 > 0 ? 1f : 0) * Get(v.resultsView.AC2) * (Mathf.Min(aq11 == 0 ? 0 : Get(v.employeeView.T42) * Mathf.Min(new float[] { aq11, 8, 1.6f }) / aq11, Get(v.resultsView.Z12)));

        v.resultsView.AA12.text = string.Format("{0:N} PLN", aa12);

        // ==================================== AA13

        bool AN18 = AJ22 && Get(v.employeeView.S29) && Get(v.employeeView.L19) && L29 && AM8 > 0;
        // AA13 needs AC2 of at least 36 and is min(15 × T41, Z13). The lines after it zero it when
        // aluo10, the raw sum of B12–H12 without the share, is 0 or less.
        float aa13 = Get(v.resultsView.AC2) >= 36 ? (AN18 ? 1 : 0) * (Mathf.Min(15 * Get(v.employeeView.T41), Get(v.resultsView.Z13))) : 0;
        float aluo10 = Get(v.employerView.B12) + Get(v.employerView.C12) + Get(v.employerView.D12) + Get(v.employerView.E12) +
            Get(v.employerView.F12) + Get(v.employerView.G12) + Get(v.employerView.H12);
        aa13 = aluo10 <= 0 ? 0 : aa13;

        v.resultsView.AA13.text = string.Format("{0:N} PLN", aa13);


        // ==================================== AA14


        bool AN20 = AJ22 && Get(v.employeeView.S29) && Get(v.employeeView.L19) && L29 && AM8 > 3 && Get(v.employerView.A7);


        // The cap depends on AC2: from 24 up it is 15 × T41, from 12 to below 24 it is 6 × T41,
        // and below 12 the amount stays 0; Z14 always caps it too.
        float aa14 = 0;
        if (Get(v.resultsView.AC2) >= 24) {
            aa14 = (AN20 ? 1f : 0) * Mathf.Min(15 * Get(v.employeeView.T41), Get(v.resultsView.Z14));
        } else if (Get(v.resultsView.AC2) >= 12) {
            aa14 = (AN20 ? 1f : 0) * (Mathf.Min(6 * Get(v.employeeView.T41), Get(v.resultsView.Z14)));
        }

        v.resultsView.AA14.text = string.Format("{0:N} PLN", aa14);



        // ==================================== AA15

        bool AP28 = Get(v.employeeView.L29) && (Get(v.employeeView.L19) || ((Get(v.employeeView.S28)) && Get(v.employeeView.S35)));

        // Since && binds tighter than ||, AP11 is (L29 and AM8 > 0) or (AV11 > 0 and S28).
        bool AP11 = Get(v.employeeView.L29) && AM8 > 0 || ((AV11 > 0) && Get(v.employeeView.S28));

        bool AN27 = ((!AH51 || Get(v.employerView.A56)) && AJ23 && AP28 && AP11);

        // Works like AA13 but caps at 20 × T41 and Z15; it is zeroed on aluo10 ≤ 0 only when L19
        // is also on.
        float aa15 = Get(v.resultsView.AC2) >= 36 ? (AN27 ? 1f : 0) * (Mathf.Min(20 * Get(v.employeeView.T41), Get(v.resultsView.Z15))) : 0;
        aa15 = aluo10 <= 0 && Get(v.employeeView.L19) ? 0 : aa15;


        v.resultsView.AA15.text = string.Format("{0:N} PLN", aa15);


        // ==================================== AA16

        bool AN25 = (AH51 == false || Get(v.employerView.A67)) && AJ23 && L29 && AV11 > 0;


        // The cap is 2 × T41 and 70% of Z16, or 60% of Z16 when A38 is on.
        float aa16;
        if (!Get(v.employerView.A38)) {
            aa16 = (AN25 ? 1f : 0) * (Mathf.Min(2 * Get(v.employeeView.T41), 0.7f * Get(v.resultsView.Z16)));
        } else {
            aa16 = (AN25 ? 1f : 0) * (Mathf.Min(2 * Get(v.employeeView.T41), 0.6f * Get(v.resultsView.Z16)));
        }
        v.resultsView.AA16.text = string.Format("{0:N} PLN", aa16);


        // ==================================== AA17


        float aa17 = (AJ25 && AJ23 && Get(v.employeeView.L24) && L29 && AV11 > 0 ? 1f : 0) * (Mathf.Min(Get(v.employeeView.T42), Get(v.resultsView.Z17)));


        // aa17 uses the AA12 gate but caps T42 by Z17 and is not multiplied by AC2.
        v.resultsView.AA17.text = string.Format("{0:N} PLN", aa17);



        // ==================================== AA19


        bool AK25 = Get(v.employeeView.S3) || Get(v.employeeView.S4);
        // P29 below decides whether the share is added to B21, C21 or D21 (picked by S3, S4, S5).
        // It holds for S3 or S4 with any of L7, L8, L10 or L11, for S5 with L8, or when
        // NiemaSchorz is off.
        bool AP13 = Get(v.employeeView.L7) || Get(v.employeeView.L8) || Get(v.employeeView.L10) || Get(v.employeeView.L11);
        bool AP19 = Get(v.employeeView.S5) && Get(v.employeeView.L8);
        bool AF28l = !Get(v.employeeView.NiemaSchorz);

        float k21, m21, p21;
        bool P29 = (AK25 && AP13) || AP19 || AF28l;
        k21 = (Get(v.employeeView.S3) & P29) ? Get(v.employerView.B21) + ab3ab4spełnionywymiarczasupracy : Get(v.employerView.B21);
        m21 = (Get(v.employeeView.S4) & P29) ? Get(v.employerView.C21) + ab3ab4spełnionywymiarczasupracy : Get(v.employerView.C21);
        p21 = (Get(v.employeeView.S5) & P29) ? Get(v.employerView.D21) + ab3ab4spełnionywymiarczasupracy : Get(v.employerView.D21);

        // P30 needs AV11 ≥ 25, then either an adjusted row-21 share above 0.3, or aluo12 / AV11 ≥
        // 0.5 together with (D12 + E12 + F12 + G12) / AV11 ≥ 0.2. Because AV11 ≥ 25 is tested
        // first, the divisions never see 0.
        bool P30 = AV11 >= 25 && (((k21 + m21 + p21) / AV11 > 0.3f) || (aluo12 / AV11 >= 0.5f) && ((D12 + E12 + F12 + G12) / AV11 >= 0.2f));


        // The ratio aluo12 / AV11 comes after P30 in this chain, so it is evaluated only once AV11
        // ≥ 25 is known.
        bool ajy = (AJ25 && AJ23 && L29 && P30 && aluo12 / AV11 >= 0.5f && Get(v.employerView.A5));



        float aa19, ab19, ac19, ae19;
        // When ajy holds, Z19–Z22 pass unchanged to AA19–AA22; otherwise each is 0.
        aa19 = (ajy ? 1f : 0) * Get(v.resultsView.Z19);
        ab19 = (ajy ? 1f : 0) * Get(v.resultsView.Z20);
        ac19 = (ajy ? 1f : 0) * Get(v.resultsView.Z21);
        ae19 = (ajy ? 1f : 0) * Get(v.resultsView.Z22);
        v.resultsView.AA19.text = string.Format("{0:N} PLN", aa19);
        v.resultsView.AA20.text = string.Format("{0:N} PLN", ab19);
        v.resultsView.AA21.text = string.Format("{0:N} PLN", ac19);
        v.resultsView.AA22.text = string.Format("{0:N} PLN", ae19);

        // Above this fixed limit only the four text fields are reset; aa19, ab19, ac19 and ae19
        // keep their values for the total in aa11.
        if (aa19 + ab19 + ac19 + ae19 > 42926604) {
            v.resultsView.AA19.text = "0.00 PLN";
            v.resultsView.AA20.text = "0.00 PLN";
            v.resultsView.AA21.text = "0.00 PLN";
            v.resultsView.AA22.text = "0.00 PLN";
        }

        // ==================================== AA24


        float aa24 = (Get(v.employeeView.L29) && P30 && Get(v.employerView.A5) ? 1f : 0) * Get(v.resultsView.Z24);
        v.resultsView.AA24.text = string.Format("{0:N} PLN", aa24);

        // ==================================== AA25

        bool AA25 = (Get(v.employeeView.L29) && (P30 || (aluo12 / AV11) >= 0.25f && AV11 >= 15));
        // ratioShare maps aluo12 / AV11 to bands: [0.25, 0.3) gives 0.25, [0.3, 0.35) gives 0.5,
        // [0.35, 0.4) gives 0.75, 0.4 or more gives 1, and below 0.25 gives 0. For example, aluo12
        // = 8 and AV11 = 25 give 0.32 and 0.5.
        float ratioShare = 0;
        if ((aluo12 / AV11) >= 0.25f && (aluo12 / AV11) < 0.3f) {
            ratioShare = .25f;
        } else if ((aluo12 / AV11) >= 0.3f && (aluo12 / AV11) < 0.35f) {
            ratioShare = .5f;
        } else if ((aluo12 / AV11) >= 0.35f && (aluo12 / AV11) < 0.4f) {
            ratioShare = .75f;
        } else if ((aluo12 / AV11) >= 0.4f) {
            ratioShare = 1;
        }
        // With A5 on, an eligible case gets the full Z25; otherwise A6 applies the band share;
        // with neither on the result is 0.
        float aa25 = Get(v.employerView.A5) ? (AA25 ? 1f : 0) * Get(v.resultsView.Z25) : (Get(v.employerView.A6) ? ((AA25 ? 1f : 0) * ratioShare * Get(v.resultsView.Z25)) : 0);

        v.resultsView.AA25.text = string.Format("{0:N} PLN", aa25);


        // ==================================== AA27
        float aa27 = AA53 + als7 + Get(v.resultsView.Z13) + Get(v.resultsView.Z12) + Get(v.resultsView.Z15) +
            Get(v.resultsView.Z16) + Get(v.resultsView.Z17) + Get(v.resultsView.Z19) + Get(v.resultsView.Z20) +
            Get(v.resultsView.Z21) + Get(v.resultsView.Z22) + Get(v.resultsView.Z24) + Get(v.resultsView.Z25);

        // The sum covers AA53, als7 and the Z fields except Z14, and goes to resultsView.Z27.
        v.resultsView.Z27.text = string.Format("{0:N} PLN", aa27);

        // ==================================== AA11
        float aa11 = AA6 + Mathf.Min(aa8 + aa9, als7)
            + aa12 + Mathf.Min(aa13 + aa14, Get(v.resultsView.Z14)) + aa15 + aa16 + aa17
            + aa19 + ab19 + ac19 + ae19
            + aa24 + aa25;
        // aa11 totals the computed amounts, with aa8 + aa9 capped at als7 and aa13 + aa14 capped
        // at Z14; it is shown in resultsView.AA27.
        v.resultsView.AA27.text = string.Format("{0:N} PLN", aa11);

        // ==================================== AD24

        v.resultsView.Y34.Set(Get(v.employerView.A5) && P30 || (Get(v.employerView.A6) && AV11 >= 15 && aluo12 / AV11 >= 0.25f));

        // ==================================== Y35


        bool ad25 = AJ22 && Get(v.employeeView.L29) && P30 && Get(v.employerView.A5);
        // Y35 and AC35 show the same flag.
        v.resultsView.Y35.Set(ad25);
        v.resultsView.AC35.Set(ad25);

        // ==================================== Y36

        bool ad19 = Get(v.employerView.A5) && AM8 >= 25 && (Get(v.employerView.B21) + Get(v.employerView.C21) + Get(v.employerView.D21)) / AM8 >= 0.3f;
        // ad19 and ad20 test the unadjusted columns against AM8, while ad28 and ad30 test the
        // adjusted ones against AV11. So AC36 and AC37 are on only when the 0.3 threshold is met
        // with the share added but not without it. The ≥ 25 checks come first, so neither division
        // sees 0.
        bool ad28 = Get(v.employerView.A5) && AV11 >= 25 && (k21 + m21 + p21) / AV11 >= 0.3f;
        v.resultsView.Y36.Set(ad28);
        v.resultsView.AC36.Set(!ad19 && ad28);


        // ==================================== Y37

        float o21 = (AF28l && Get(v.employeeView.S4)) ? Get(v.employerView.F21) + ab3ab4spełnionywymiarczasupracy : Get(v.employerView.F21);
        // o21 above adds the share to F21 when NiemaSchorz is off and S4 is on.
        bool ad30 = AV11 >= 25 && (D12 + E12 + o21) / AV11 >= 0.3f;
        v.resultsView.Y37.Set(ad30);


        bool ad20 = AM8 >= 25 && ((Get(v.employerView.D12) + Get(v.employerView.C12) + Get(v.employerView.F21)) / AM8 >= 0.3f);
        v.resultsView.AC37.Set(!ad20 && ad30);

    }

    /// <summary>
    /// Parses with '.' as the decimal separator in the invariant culture. Before parsing it writes
    /// back the text with commas turned into dots, and an empty text as "0.0". A parse failure
    /// shows a popup, logs the field name, text and exception, and returns 0, so the calculation
    /// goes on with 0.
    /// </summary>
    float Get(InputField field)
    {
        try {

            field.text = field.text.Replace(',', '.');
            if (field.text.Length == 0) {
                field.text = "0.0";
            }
            return float.Parse(field.text, NumberStyles.Float, CultureInfo.InvariantCulture);

        } catch(System.Exception e) {
            Popup.DisplayMessage("Wystąpił błąd, upewnij się że wszystkie pola tekstowe są uzupełnione");
            Debug.Log("Field: " + field.name);
            Debug.Log("Text: " + field.text);
            Debug.Log(e);
            return 0;
        }
    }
    bool Get(Toggle toggle)
    {
        return toggle.isOn;
    }

    /// <summary>
    /// Scales by 10^places, rounds and scales back; Round(1.236f, 2) goes 123.6 → 124 → 1.24.
    /// Mathf.Round sends exact halves to the even integer.
    /// </summary>
    float Round(float value, int places)
    {
        var mult = Mathf.Pow(10, places);
        return Mathf.Round(value * mult) / mult;
    }
}
