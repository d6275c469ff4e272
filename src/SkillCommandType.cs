    /// <summary>スキルコマンドタイプ</summary>
public class SkillCommandType
{
    /// <summary>値</summary>
    public readonly string value;

    /// <summary>コンストラクタ</summary>
    /// <param name="value">値</param>
    private SkillCommandType(string value)
    {
        // The constructor is private, so the only instances are the static fields declared here,
        // such as BasicAttack.
        this.value = value;
    }

    /// <summary>通常攻撃</summary>
    public static readonly SkillCommandType BasicAttack = new SkillCommandType("BasicAttack");
}
