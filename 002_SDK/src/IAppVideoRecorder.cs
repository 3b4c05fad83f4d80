/*
 * Defines what a video recorder implementation exposes: start, stop, pause and resume for
 * recording, face-cam control, capability checks, status and upload-progress properties, and calls
 * to upload with title, description and score or to open the dashboard and editor.
 */
using UnityEngine;

public interface IAppVideoRecorder{
    bool isDone { get; set; }
    string error { get; set; }
    bool isInitialize { get; set; }
    float UploadProgress { get;set; }
    bool IsRecording   { get; }
    bool IsRecordingFaceCam   { get; }
        
    bool IsSupportRecording{ get; }
    bool IsSupportFaceCam{ get; }
    bool IsSupportReplay{ get; }
    bool IsSupportEditor{ get; }
		
    AppVideoRecorder.FaceCamType faceCamType { get; set; }
        
    void StartRecording();
    void StopRecording();
    void PauseRecording();
    void ResumeRecording();
        
    void StartFaceCam();
    void StopFaceCam();
        
    void Upload(string title,string description,long score);
    void ShowDashboard();
    void ShowEditor();
}
