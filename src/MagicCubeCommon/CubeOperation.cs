namespace MagicCubeCommon
{
    /// <summary>
    /// Each move owns four consecutive values: a quarter turn, a half turn, the inverse quarter turn
    /// and the inverse half turn. CubeRotation and CubeClip rest on this layout.
    /// </summary>
    public enum CubeOperation
    {
        R, R2, Ri, R2i,
        U, U2, Ui, U2i,
        F, F2, Fi, F2i,
        L, L2, Li, L2i,
        D, D2, Di, D2i,
        B, B2, Bi, B2i,
        M, M2, Mi, M2i,
        E, E2, Ei, E2i,
        S, S2, Si, S2i,
        r, r2, ri, r2i,
        u, u2, ui, u2i,
        f, f2, fi, f2i,
        l, l2, li, l2i,
        d, d2, di, d2i,
        b, b2, bi, b2i,
        x, x2, xi, x2i,
        y, y2, yi, y2i,
        z, z2, zi, z2i,
    }

    /// <summary>
    /// Nine facets a face, numbered row by row as the face is seen from outside; U5 is the centre of U.
    /// </summary>
    public enum CubeFacet
    {
        U1, U2, U3, U4, U5, U6, U7, U8, U9,
        R1, R2, R3, R4, R5, R6, R7, R8, R9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9,
        D1, D2, D3, D4, D5, D6, D7, D8, D9,
        L1, L2, L3, L4, L5, L6, L7, L8, L9,
        B1, B2, B3, B4, B5, B6, B7, B8, B9,
    }

    public enum CubeFacetOrientation
    {
        U, R, F, D, L, B
    }

    public enum CubeSolutionStatus
    {
        SolutionFound,
        AlreadySolved,
        SolutionError
    }

    public enum WCAPuzzleType
    {
        TwoByTwo,
        ThreeByThree
    }
}
