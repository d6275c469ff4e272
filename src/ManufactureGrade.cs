/*
 * Sets up one grade cell inside a part panel. OnInit finds its child sprites and labels by name,
 * sets the ingredient count its grade needs, and fills the title, description, box, part and
 * material graphics from the grade and part names. The owning part panel assigns parts before
 * calling OnInit and later writes ticketCount. If parts is not set first, the icons are built from
 * the enum's default value, weapon.
 */
using UnityEngine;
using System.Text;


public class ManufactureGrade : MonoBehaviour {
    public GambleBoxController.QualityType Grade = GambleBoxController.QualityType.Low;

    [HideInInspector]
    public int ticketCount { get; set; }

    [HideInInspector]
    public ManufactureRequiredItemInfo.Parts parts;

    [HideInInspector]
    public int ingredientCount;

    // 인스펙터에서 켜는, 아직 열리지 않은 등급 칸 (UIGambleManager 가 장신구 칸의 클릭을 무시한다)
    public bool disable;

    private UISprite icon_img;

    private UISprite icon_box;

    private UISprite icon_ingredient;

    private UILabel label_grade;

    private UILabel label_gradeDesc;

    private UILabel label_ingredientCount;

    public void OnInit() {

        // Each name check runs for every child, so if two children share a name the last one found
        // is kept. A name with no match leaves its field null, and the matching step below is
        // skipped.
        UISprite[] childrenSprites = this.GetComponentsInChildren<UISprite>();
        foreach (UISprite child in childrenSprites) {
            if (child.name == "icon_box")
                icon_box = child;
            if (child.name == "icon_img")
                icon_img = child;
            if (child.name == "icon_ingredient")
                icon_ingredient = child;
        }

        UILabel[] childrenLabels = GetComponentsInChildren<UILabel>();
        foreach (UILabel child in childrenLabels) {
            if (child.name == "Label_Desc")
                label_gradeDesc = child;
            if (child.name == "Label_Grade")
                label_grade = child;
            if (child.name == "Label_ingredientCount")
                label_ingredientCount = child;
        }

        // Same grade-to-count table as the manufacture popup; any other grade keeps the current
        // ingredientCount.
        switch (Grade) {
            case (GambleBoxController.QualityType.Low):
                ingredientCount = StaticData.Constants.LOW_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT;
                break;
            case (GambleBoxController.QualityType.High):
                ingredientCount = StaticData.Constants.HIGH_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT;
                break;
            case (GambleBoxController.QualityType.Special):
                ingredientCount = StaticData.Constants.SPECIAL_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT;
                break;
            case (GambleBoxController.QualityType.Hero):
                ingredientCount = StaticData.Constants.HERO_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT;
                break;
        }

        // One builder is reused for each key and cleared by setting Length to 0. Appending an enum
        // writes its name, so High gives UI.Manufacture.GradeBox.High.Title and box_High.
        StringBuilder builder = new StringBuilder();

        if (label_grade != null) {
            builder.Length = 0;
            builder.Append("UI.Manufacture.GradeBox.");
            builder.Append(Grade);
            builder.Append(".Title");

            label_grade.text = Locale.Locale.Localize(builder.ToString());
        }
        if (label_gradeDesc != null) {
            builder.Length = 0;
            builder.Append("UI.Manufacture.GradeBox.");
            builder.Append(Grade);
            builder.Append(".extent");

            label_gradeDesc.text = Locale.Locale.Localize(builder.ToString());
        }
        if (label_ingredientCount != null) {
            label_ingredientCount.text = ingredientCount.ToString();
        }

        if (icon_box != null) {
            builder.Length = 0;
            builder.Append("box_");
            builder.Append(Grade);

            icon_box.spriteName = builder.ToString();
        }

        if (icon_img != null) {
            builder.Length = 0;
            builder.Append("icon_");
            builder.Append(parts);

            icon_img.spriteName = builder.ToString();
            icon_img.MakePixelPerfect();
        }

        if (icon_ingredient != null) {
            builder.Length = 0;
            builder.Append("icon_");
            // Hero swaps in the hero material, e.g. armor gives icon_hero_armor_material.
            if (Grade == GambleBoxController.QualityType.Hero)
                builder.Append("hero_");
            builder.Append(parts);
            builder.Append("_material");

            icon_ingredient.spriteName = builder.ToString();
        }
    }
}
