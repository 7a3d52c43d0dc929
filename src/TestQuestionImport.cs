/*
 * Gathers quiz questions from text files under streaming assets and writes them as comma-separated
 * lines to WriteQuestions.csv in the data folder. Start waits for SuckUp to finish, then writes
 * the whole list at once. SuckUp reads an index file whose lines name question folders and turns
 * each text file in a folder's Texts subfolder into a QuestionInfo. ProcessQuestionInfo then
 * appends both the object and its line, so the two lists stay in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class QuestionInfo {
  public string Question_Text;
  public string Image_URL;
  public string Correct_Answer;
  public string Incorrect_Answer1;
  public string Incorrect_Answer2;
  public string Incorrect_Answer3;
  public string Tags;
}

public class TestQuestionImport : MonoBehaviour {

  public List<QuestionInfo> All_Question_Info;
  public List<string> Question_Info_To_Write_To_CSV;

  IEnumerator Start() {

    All_Question_Info = new List<QuestionInfo>();

    Question_Info_To_Write_To_CSV = new List<string>();

    // Waiting here ensures every question is gathered before the write, and File.WriteAllLines
    // replaces any existing file.
    yield return StartCoroutine("SuckUp");

    Debug.Log("Suck up complete " + All_Question_Info.Count);

    string file_path = Path.Combine(Application.dataPath, "WriteQuestions.csv");
    File.WriteAllLines(file_path, Question_Info_To_Write_To_CSV.ToArray( ) );

  }

  IEnumerator SpitOut() {
    yield return null;

    string file_path = Path.Combine(Application.dataPath, "LoadQuestions.csv");

    if(!File.Exists(file_path)) {
      Debug.LogError("File did not exist! " + file_path);
      yield break;
    }

    string[] file_lines = File.ReadAllLines(file_path);

    for(int i = 0; i < file_lines.Length; i++) {
      string line = file_lines[i];

      string[] splits = line.Split(","[0]);
      if(splits.Length < 7) {
        Debug.LogError("not enough info provided for this line |" + line + "|");
        continue;
      }

      QuestionInfo question_info = new QuestionInfo();
    }
  }

  IEnumerator SuckUp() {
    yield return null;

    string question_list_path = Path.Combine(Application.streamingAssetsPath, "Questions/questions.txt");

    if(!File.Exists(question_list_path)) {
      Debug.LogError("File did not exist! " + question_list_path);
      yield break;
    }

    string[] file_lines = File.ReadAllLines(question_list_path);

    for(int i = 0; i < file_lines.Length; i++) {
      string line = file_lines[i];

      // Only the part before the first underscore is used, as a folder name, but a line needs at
      // least two underscores to be accepted. For example, "Math_a_b" reads Questions/Math/Texts.
      string[] splits = line.Split("_"[0]);
      if(splits.Length < 3) {
        Debug.LogError("not enough info for |" + line + "|");
        continue;
      }

      string question_folder = Path.Combine(Application.streamingAssetsPath, "Questions/" + splits[0] + "/Texts");

      if(!Directory.Exists(question_folder)) {
        Debug.LogError("Folder did not exist! " + question_folder);
        continue;
      }

      string[] file_paths = Directory.GetFiles(question_folder, "*.txt");

      foreach(string file_path in file_paths) {

        if(!File.Exists(file_path)) {
          Debug.LogError("File did not exist! " + file_path);
          continue;
        }

        string[] file_data = File.ReadAllLines(file_path);



        // A question file holds the question on its first line, the correct answer on its second
        // and three wrong answers on the next three lines. Shorter files are skipped.
        if(file_data.Length < 5) {
          Debug.LogError("not enough info for |" + file_path + "|");
          continue;
        }

        QuestionInfo question_info = new QuestionInfo();

        question_info.Question_Text = file_data[0];
        question_info.Correct_Answer = file_data[1];
        question_info.Incorrect_Answer1 = file_data[2];
        question_info.Incorrect_Answer2 = file_data[3];
        question_info.Incorrect_Answer3 = file_data[4];

        // The image and tags are optional sixth and seventh lines, and they stay null when absent.
        if(file_data.Length < 6) {
          //no image
        } else {
          question_info.Image_URL = file_data[5];
        }

        if(file_data.Length < 7) {
          //no tags
        } else {
          question_info.Tags = file_data[6];
        }



        ProcessQuestionInfo(question_info);
      }
    }
  }

  /// <summary>
  /// Every line has the same seven columns, with empty ones for a missing image or tags. A question
  /// "What is 2+2?" with answers 4, 3, 5 and 6 and nothing else gives "What is 2+2?,4,3,5,6,,".
  /// </summary>
  void ProcessQuestionInfo(QuestionInfo question_info) {

    string sep = ",";
    string line = string.Empty;

    line += CsvColumn(question_info.Question_Text) + sep;
    line += CsvColumn(question_info.Correct_Answer) + sep;
    line += CsvColumn(question_info.Incorrect_Answer1) + sep;
    line += CsvColumn(question_info.Incorrect_Answer2) + sep;
    line += CsvColumn(question_info.Incorrect_Answer3) + sep;
    line += CsvColumn(question_info.Image_URL) + sep;
    line += CsvColumn(question_info.Tags);

    Question_Info_To_Write_To_CSV.Add(line);
    All_Question_Info.Add(question_info);
  }

  /// <summary>
  /// Null or empty values give an empty column. A value holding a comma is wrapped in double
  /// quotes, with any double quote inside it doubled, so Paris, France stays one column.
  /// </summary>
  string CsvColumn(string process_this) {
    if(process_this == string.Empty || process_this == null) {
      return string.Empty;
    }

    string quote = "\"";
    if(process_this.Contains(",")) {
      return quote + process_this.Replace(quote, quote + quote) + quote;
    } else {
      return process_this;
    }
  }
}
