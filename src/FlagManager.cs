using UnityEngine;



public class FlagManager : MonoBehaviour
{
    /// <summary>
    /// Four words give 128 flags, numbered 0 to 127.
    /// </summary>
    [SerializeField] private uint[] m_Flag = new uint[4] ;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// 指定フラグ番号のフラグビットを設定。
    /// </summary>
    /// <param name="no">対象フラグ</param>
    /// <param name="setFlag">フラグを立てる場合はtrue。</param>
    public void Set( int no ,bool setFlag )
	{
        const int flagBitSize = 32 ; // 32bit
        // Example: no 37 gives word 1, bit 5. A negative or too large no throws on the array
        // index.
        int index  = no / flagBitSize ;
        int number = no % flagBitSize ; // 何ビットずらすか番号。
        uint pat   = 1 ;

        //左シフトで、使いたい番号に移動
        pat <<= number ;

        //対象ビットに対して、フラグ立てるかフラグ落とすかの処理
        if(setFlag)
        {
            m_Flag[index] = m_Flag[index] | pat ;
        }
        else
        {
            // Keeping only the target bit and XORing it clears that bit and leaves the rest,
            // whether or not it was set.
            pat = m_Flag[index] & pat;
            m_Flag[index] = m_Flag[index] ^ pat;
        }
	}

    /// <summary>
    /// 渡したフラグ番号が立っているかどうか返す。
    /// </summary>
    /// <param name="no">対象フラグ</param>
    /// <returns>true:立っている / false:立っていない</returns>
	public bool Get( int no )
    {
        const int flagBitSize = 32 ; // 32bit
        int index  = no / flagBitSize ;
        int number = no % flagBitSize ; // 何ビットずらすか番号。
        uint pat   = 1 ;

        //左シフトで、使いたい番号に移動
        pat <<= number ;

        // Any nonzero result means set, including bit 31, whose value does not fit a signed int.
        return ( 0u < ( m_Flag[index] & pat ) ) ;
	}
    
}
