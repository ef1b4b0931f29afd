/// <summary>
/// Index constants into the rotation bonus effect's particle-system array.
/// </summary>
public static class RotBonusPtPref {
	// パーティクル配列の添字
	public static class E_RotBonusPtType {
		public const int RBPT_CubePt = 0;
		public const int RBPT_Pt = 1;
	}
}
