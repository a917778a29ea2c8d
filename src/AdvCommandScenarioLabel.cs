//--------------------------------------------------
/* 
* シナリオ名ラベルコマンド
*/
//--------------------------------------------------
public class AdvCommandScenarioLabel : AdvCommandBase {
    // シナリオ名
    string m_ScenarioLabel;
    /// <summary>
    /// This holds the target scenario from Arg1. It falls back to the label itself when Arg1 gives
    /// no value.
    /// </summary>
    string m_Scenario;

    //--------------------------------------------------
    /* 
* 初期化
*/
    //--------------------------------------------------
    public AdvCommandScenarioLabel( AdvGridRow row ) 
        : base( row ) 
    {
        // シナリオ名を取得
        m_ScenarioLabel = AdvAnalysisCommand.AnalyzeScensrioLabel( row, "Command" );

        // 遷移先のシナリオ名を取得
        m_Scenario = row.ParseCell<string>( "Arg1", m_ScenarioLabel );
    }

    //--------------------------------------------------
    /* 
* コマンドの実行
*/
    //--------------------------------------------------
    public override void RunCommand() {
    }

    //--------------------------------------------------
    /* 
* シナリオ名ラベルの取得
*/
    //--------------------------------------------------
    public override string GetScenarioLabel() {
        // The label is taken from the Command column through AnalyzeScensrioLabel, not from Arg1.
        return m_ScenarioLabel;
    }

    //--------------------------------------------------
    /* 
* シナリオの取得
*/
    //--------------------------------------------------
    public string GetScenario() {
        // This is not an override, so a caller needs the concrete AdvCommandScenarioLabel type to
        // reach it.
        return m_Scenario;
    }
}
