/*
 * Checks whether the Japanese era registry key holds the value named by pcstrEraRegValue_New and,
 * only after the user confirms, deletes it. Each step is gated by an OK/Cancel prompt, and the
 * outcome is reported with an information box.
 */
using Microsoft.VisualBasic;
using Microsoft.Win32;
using System;
using System.Windows.Forms;

namespace RegEditTool
{
    internal sealed class basProc
    {
        private const string pcstrEraRegKey = @"SYSTEM\CurrentControlSet\Control\Nls\Calendars\Japanese\Eras";
        private const string pcstrEraRegValue_New = "2019 05 01";

        [STAThread]
        public static void Main()
        {
            if( Interaction.MsgBox
                ( "新元号に関するレジストリ情報が追加されているか確認します。\r\n" +
                  "よろしいですか？",
                  MsgBoxStyle.OkCancel | MsgBoxStyle.Question,
                  "確認"
                ) == MsgBoxResult.Cancel
              )
            {
                Application.Exit();
                return;
            }

            // The key is opened writable so that DeleteValue below can remove the value. A null
            // result means the Eras key is absent.
            RegistryKey regKey =
                Registry.LocalMachine.OpenSubKey( pcstrEraRegKey, true );

            if( ( regKey != null ) &&
                ( (string)regKey.GetValue( pcstrEraRegValue_New ) != null )
              )
            {
                if( Interaction.MsgBox
                    ( "新元号に関するレジストリ情報が追加されています。\r\n" +
                      "削除しますか？",
                      MsgBoxStyle.OkCancel | MsgBoxStyle.Question,
                      "確認"
                    ) == MsgBoxResult.Ok
                  )
                {
                    // Passing false means no exception is thrown if the value is already gone by
                    // the time of deletion.
                    regKey.DeleteValue( pcstrEraRegValue_New, false );
                    regKey.Close();
                    Interaction.MsgBox
                    ( "新元号に関するレジストリ情報の削除が完了しました。",
                      MsgBoxStyle.Information,
                      "情報"
                    );
                }
                else
                {
                    regKey.Close();
                }
            }
            else
            {
                // A null key falls into this branch too, so a missing key and a missing value show
                // the same message.
                if( regKey != null )
                {
                    regKey.Close();
                }
                Interaction.MsgBox
                ( "新元号に関するレジストリ情報は存在しませんでした。",
                  MsgBoxStyle.Information,
                  "情報"
                );
            }

            Application.Exit();
        }
    }
}
